using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game minimap panel with its score label.
/// </summary>
public class MiniMap : MonoBehaviour
{
    public Text textPoint;

    /// <summary>
    /// Clears the label; GameStateEnd calls it before the scene reloads.
    /// </summary>
    public void OnDestroy()
    {
        if (textPoint != null)
            textPoint.text = string.Empty;
    }
}
