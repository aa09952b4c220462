/*
 * While the game is playing, a player that touches this trigger and is not already jumping jumps,
 * takes this object's tag as its colour and shows the gain effect. The main player also vibrates
 * and plays the jump sound.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		dcUtil.Log("JumpBox.OnTriggerEnter");
		if (!MonoSingleton<GameController>.Instance.IsPlaying())
		{
			return;
		}

		Player player = MonoSingleton<GameController>.Instance.FindPlayer(other.gameObject);
		if (player == null)
		{
			return;
		}

		if (player.IsJumping)
		{
			return;
		}

		bool isMainPlayer = player == Player.Instance;

		// Points are only added for the main player, and only when its score type is JUMP.
		if (Player.Instance.scoreType == Player.ScoreType.JUMP &&
			isMainPlayer)
		{
			int eval = Player.Instance.BallScore;
			MonoSingleton<GameInfo>.Instance.IncreaseScore(eval);
			Player.Instance.ShowGainPoint(eval, gameObject, false);
			MonoSingleton<UI>.Instance.ingame.ShowPointAnimation();
		}

		player.Jump();
		player.ChangeColor(tag);
		player.ShowGainBallFx();

		if (isMainPlayer)
		{
			dcUtil.Vibrate(VibrateLevel.Medium);
			MonoSingleton<SoundFx>.Instance.PlayJump();
		}
	}
}
