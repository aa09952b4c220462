/*
 * Boot-scene setup: Awake fixes sleep, touch and frame-rate settings. Start then either loads Main
 * at once in UI dev mode, or shows a loading visual and waits on a DOTween interval before
 * LoadMaps. The wait is 4 s for the "ADD_NEW_LOADING_SCREEN" cohort and 0.1 s otherwise. LoadMaps
 * builds the stage maps and then switches to Main.
 */
using DG.Tweening;
using ScifiRacing;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReadyController : MonoBehaviour
{
	private bool bLoading = true;

	public GameObject fade;

	public GameObject textLoading;

	public GameObject newLoadingScreen;

	private void Awake()
	{
		// Keeps the screen from dimming or sleeping while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Input.multiTouchEnabled = false;
		Application.targetFrameRate = 60;
	}

	private void Start()
	{
		// The early return in UI dev mode also skips the banner and interstitial setup below.
		if (MonoSingleton<StageManager>.Instance.devMode == DEVMODE.UI)
		{
			SceneManager.LoadScene("Main");
			return;
		}
		if (DalmevanSauce.GetPlayerCohort() == "ADD_NEW_LOADING_SCREEN")
		{
			newLoadingScreen.SetActive(true);
			DOTween.Sequence().AppendInterval(4f).AppendCallback(delegate
			{
				LoadMaps();
			});
		}
		else
		{
			fade.SetActive(true);
			DOTween.Sequence().AppendInterval(0.1f).AppendCallback(delegate
			{
				LoadMaps();
			});
		}
		DalmevanSauce.ShowBanner(null);
		DalmevanSauce.SetInterstitialAdsDisplayConditions(30, 30, 2);
	}

	private void LoadMaps()
	{
		MonoSingleton<StageManager>.Instance.LoadMaps();
		bLoading = false;
		SceneManager.LoadScene("Main");
	}
}
