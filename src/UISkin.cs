using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The skin screen. SkinManager.SetSkin sets hasChanged; leaving the screen after a change reloads
/// the main scene, so the track and its pooled objects are built again in the new skin.
/// </summary>
public class UISkin : MonoBehaviour
{
    public bool hasChanged;

    public void OnExit()
    {
        gameObject.SetActive(false);
        if (hasChanged)
        {
            hasChanged = false;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
