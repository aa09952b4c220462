using UnityEngine;

/// <summary>
/// The skin screen; hasChanged tells it a new skin was set.
/// </summary>
public class UISkin : MonoBehaviour
{
    public bool hasChanged;
}
