/*
 * Gives a goal line a material. If the object has no MeshRenderer, the call does nothing.
 */
using UnityEngine;

public class GoalLine : MonoBehaviour
{
    public void SetMaterial(Material mat)
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr != null)
            mr.material = mat;
    }
}
