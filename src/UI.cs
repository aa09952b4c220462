using UnityEngine;

/// <summary>
/// The main scene's UI root, with one reference for each screen and popup.
/// </summary>
public class UI : MonoSingleton<UI>
{
    public UITutorial tutorial;
    public UIInGame ingame;
    public UIPause pause;
    public UIFade fade;
    public UIReady ready;
    public UIEnd end;
    public UIChallengeFail challengeFail;
    public MsgBox noticePopup;
    public MsgBox msgPopup;
    public UISkin skin;
    public UIChallenge challenge;
    public UIChallengeMap challengeMap;
    public UIChallengeMap challengeMap_Race;
    public UIPopupChallengeStart challengeMapStartPopup;
    public UIChallengeReady challengeReady;
    public GameObject blockTouch;
}
