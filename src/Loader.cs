/*
 * Loads the scene named Menu as soon as this object starts.
 */
using UnityEngine;

public class Loader : MonoBehaviour 
{
    void Start()
    {
        Application.LoadLevel("Menu");
    }
}
