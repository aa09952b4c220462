/*
 * Singleton of audio clips chosen by the player sphere's tag: "Red" and "Yellow" get their own
 * sounds, and any other tag, including null, falls back to green. Ball hits step through an
 * escalating clip array indexed by ballLevel. Init and PlayJump reset that index to 0, so
 * consecutive hits between jumps rise through the clips. Every sound is played through
 * dcUtil.PlaySound.
 */
using UnityEngine;

public class SoundFx : MonoSingleton<SoundFx>
{
	public AudioSource[] ballGreen;

	public AudioSource[] ballRed;

	public AudioSource[] ballYellow;

	public AudioSource ballGreenStripe;

	public AudioSource ballRedStripe;

	public AudioSource ballYellowStripe;

	public AudioSource jumpYellow;

	public AudioSource jumpRed;

	public AudioSource jumpGreen;

	public AudioSource dash;

	public AudioSource death;

	public AudioSource deathAwardPopup;

	public AudioSource click;

	public AudioSource startSwipe;

	public AudioSource newRoad;

	public AudioSource winning1;

	public AudioSource winning2;

	public AudioSource gameBG;

	private int ballLevel;

	public void Init()
	{
		ballLevel = 0;
	}

	public void PlayBallFx()
	{
		string tag = Player.Instance.sphere.tag;
		// ballLevel climbs with each hit and is clamped to the last clip, e.g. with 3 clips the
		// fifth hit plays clips[2].
		AudioSource[] clips = ((tag == null) ? ballGreen : ((tag == "Red") ? ballRed : ((tag == "Yellow") ? ballYellow : ballGreen)));
		int index = ballLevel;
		if (clips.Length <= index)
		{
			index = clips.Length - 1;
		}
		dcUtil.PlaySound(clips[index]);
		// Incremented after playing, so the first hit after a reset uses clips[0] and the second
		// uses clips[1].
		ballLevel++;
	}

	public void PlayBallStripe()
	{
		string tag = Player.Instance.sphere.tag;
		// Uses the same tag-to-colour fallback as PlayBallFx, with a single stripe clip per
		// colour.
		if (tag == null)
		{
			dcUtil.PlaySound(ballGreenStripe);
		}
		else if (tag == "Red")
		{
			dcUtil.PlaySound(ballRedStripe);
		}
		else if (tag == "Yellow")
		{
			dcUtil.PlaySound(ballYellowStripe);
		}
		else
		{
			dcUtil.PlaySound(ballGreenStripe);
		}
	}

	public void PlayJump()
	{
		string tag = Player.Instance.sphere.tag;
		if (tag == null)
		{
			dcUtil.PlaySound(jumpGreen);
		}
		else if (tag == "Red")
		{
			dcUtil.PlaySound(jumpRed);
		}
		else if (tag == "Yellow")
		{
			dcUtil.PlaySound(jumpYellow);
		}
		else
		{
			dcUtil.PlaySound(jumpGreen);
		}
		// Restarts the hit ladder, so the next PlayBallFx plays clips[0] again.
		ballLevel = 0;
	}

	public void PlayClick()
	{
		dcUtil.PlaySound(click);
	}

	public void PlayChallengeWinning1()
	{
		dcUtil.PlaySound(winning1);
	}

	public void PlayChallengeWinning2()
	{
		dcUtil.PlaySound(winning2);
	}

	public void PlayGameBgMusic()
	{
		dcUtil.PlaySound(gameBG);
	}
}
