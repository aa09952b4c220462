using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stage on the challenge map: the mode and the mode's stage number it plays, and its state
/// (locked, current or cleared) shown by its icons.
/// </summary>
public class UIChallengeMapButton : MonoBehaviour
{
    public int buttonNumber;
    public ChallengeState state;
    public GameMode mode;
    public int stageNumber;

    public Text textNumber;
    public GameObject lockIcon;
    public GameObject clearIcon;
    public GameObject currentIcon;

    public void Init()
    {
        textNumber.text = string.Format("{0}", buttonNumber);
        lockIcon.SetActive(state == ChallengeState.LOCKED);
        clearIcon.SetActive(state == ChallengeState.CLEAR);
        currentIcon.SetActive(state == ChallengeState.CURRENT);
    }

    /// <summary>
    /// A tap: a current or cleared stage opens its start popup, a locked one nothing.
    /// </summary>
    public void OnClick()
    {
        if (state == ChallengeState.LOCKED)
            return;

        MonoSingleton<UI>.Instance.challengeMapStartPopup.ShowChallengeMap(mode, stageNumber, buttonNumber);
    }

    /// <summary>
    /// The unlock effect: the stage becomes the current one.
    /// </summary>
    public void ShowCurrentStageFx()
    {
        state = ChallengeState.CURRENT;
        Init();
    }
}
