/*
 * From the context menu, gives this object and each active descendant a random yaw and a uniform
 * scale between _ScaleMin and _ScaleMax.
 */
using UnityEngine;

public class RandomScaleRotation : MonoBehaviour 
{

    public float _ScaleMin;
    public float _ScaleMax;

    
	[ContextMenu("DoIt")]
    void DoIt()
    {
        Transform[] trans = transform.GetComponentsInChildren<Transform>();

        for (int i = 0; i != trans.Length;i++)
        {
            trans[i].localRotation = Quaternion.AngleAxis(Random.Range(0, 360f), Vector3.up);
            trans[i].localScale = Vector3.one * Random.Range(_ScaleMin, _ScaleMax);            
        }
    }

}
