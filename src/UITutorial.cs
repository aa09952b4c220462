using UnityEngine;

/// <summary>
/// The first-run tutorial. The in-game state holds the run back while it shows; closing it starts
/// the run.
/// </summary>
public class UITutorial : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
        GameController.Instance.gamestateInGame.Begin();
    }
}
