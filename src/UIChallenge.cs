using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The challenge list screen, one item per challenge mode. prevStageId marks the stage the player
/// last died on, so the challenge map can reopen it.
/// </summary>
public class UIChallenge : MonoBehaviour
{
    public static int prevStageId = 0;

    public UIChallengeListItem[] challengeList;
    public Text textMode;

    public void Show(GameMode mode)
    {
        gameObject.SetActive(true);
        textMode.text = mode.ToString();
    }

    public void OnExit()
    {
        gameObject.SetActive(false);
    }
}
