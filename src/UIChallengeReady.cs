using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen before a challenge: the stage's description, and the word for word stages. Its tap
/// starts the stage.
/// </summary>
public class UIChallengeReady : MonoBehaviour
{
    public Text textDesc;
    public GameObject wordPanel;
    public Text textSubTitle;

    public void Show(string desc)
    {
        gameObject.SetActive(true);
        wordPanel.SetActive(false);
        textDesc.text = desc;
    }

    public void ShowWordInfo(string subTitle, string desc)
    {
        Show(desc);
        wordPanel.SetActive(true);
        textSubTitle.text = subTitle;
    }

    public void OnTapToStart()
    {
        gameObject.SetActive(false);
        MonoSingleton<GameLogic>.Instance.OnStart();
        GameController.Instance.gamestateReady.End();
    }
}
