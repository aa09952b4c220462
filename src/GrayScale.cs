using UnityEngine;

/// <summary>
/// Image effect on the main camera: 1 shows the scene in full grayscale, 0 in colour.
/// </summary>
public class GrayScale : MonoBehaviour
{
    public float ScaleAmount;
}
