using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ready (main) screen: best score, stars, the new-item and new-challenge marks and the race
/// entry. Its tap starts a run through GameController.gamestateReady.End().
/// </summary>
public class UIReady : MonoBehaviour
{
    public Text textBest;
    public Text textStar;
    public GameObject newItemMark;
    public GameObject newChallengeMark;
    public UINotice notice;

    private int announcedSkinId = 0;

    public void Show()
    {
        gameObject.SetActive(true);

        textBest.text = string.Format("BEST {0}", MonoSingleton<GameInfo>.Instance.BestScore);
        textStar.text = MonoSingleton<GameInfo>.Instance.Star.ToString();
        CheckNewItem();
        UpdateChallengeButton();

        // A challenge that ended comes back to the challenge map.
        if (GameController.bShowChallenge)
        {
            GameController.bShowChallenge = false;
            OnChallenge();
        }
    }

    /// <summary>
    /// Opens the challenge map. Cohort ADD_RACE_IN_CHALLENGE opens the race map instead, over the
    /// race built at the player's race level, which its race button shows.
    /// </summary>
    public void OnChallenge()
    {
        if (DalmevanSauce.GetPlayerCohort() != "ADD_RACE_IN_CHALLENGE")
        {
            MonoSingleton<UI>.Instance.challengeMap.Show();
            return;
        }

        OnRace(false);
        MonoSingleton<UI>.Instance.challengeReady.gameObject.SetActive(false);
        MonoSingleton<UI>.Instance.challengeMap_Race.Show();
    }

    /// <summary>
    /// Announces, once, a skin that the running score has just unlocked.
    /// </summary>
    public void CheckNewSkinIngame()
    {
        int skinId = MonoSingleton<SkinManager>.Instance.GetNewUnlockSkinId();
        if (skinId == 0 || skinId == announcedSkinId)
            return;

        announcedSkinId = skinId;
        SkinInfo info = MonoSingleton<SkinManager>.Instance.GetSkinInfo(skinId);
        notice.Show(info != null ? info.icon : null, "New skin unlocked!", 0f, null);
    }

    public void CheckNewItem()
    {
        newItemMark.SetActive(MonoSingleton<SkinManager>.Instance.HasNewUnlockSkin() > 0 || MonoSingleton<RoadManager>.Instance.HasNewUnlockSkin() > 0);
    }

    public void UpdateChallengeButton()
    {
        newChallengeMark.SetActive(MonoSingleton<GameLogic>.Instance.HasNewChallenge());
    }

    /// <summary>
    /// Opens the race at the player's race level; with bAutoStart it starts as soon as its track
    /// is built, otherwise it waits on the challenge ready screen.
    /// </summary>
    public void OnRace(bool bAutoStart)
    {
        gameObject.SetActive(false);
        MonoSingleton<RaceManager>.Instance.bAutoStart = bAutoStart;
        MonoSingleton<GameLogic>.Instance.StartMission(GameMode.RACE, MonoSingleton<GameInfo>.Instance.RaceLevel);
        MonoSingleton<UI>.Instance.challengeReady.Show(MonoSingleton<RaceManager>.Instance.curInfo.GetDesc());
    }
}
