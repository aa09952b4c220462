/*
 * Shows the pause screen and sets the main camera's GrayScale amount to full.
 */
using UnityEngine;

public class UIPause : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);

        Camera.main.GetComponent<GrayScale>().ScaleAmount = 1f;
    }
}
