/*
 * Keeps a HUD object over ButtonRoot every LateUpdate, using GameGUI's world-to-HUD mapping plus
 * the fixed Przesuniecie offset.
 */
using UnityEngine;

public class HudButton : MonoBehaviour 
{
    [HideInInspector]
    public GameObject ButtonRoot;

    public Vector3 Przesuniecie;
    

    void Start()
    {
        

    }

    void LateUpdate()
    {
        transform.position = GameGUI.singleton.getWorld2HUD(ButtonRoot.transform.position) + Przesuniecie;
    }
}
