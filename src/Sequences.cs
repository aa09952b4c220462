/*
 * Demo tween on target: rises while turning, then squashes on Y, with a relative X drift inserted
 * at time 0, yo-yoed four times.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
	public Transform target;

	private void Start()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(target.DOMoveY(2f, 1f)).Join(target.DORotate(new Vector3(0f, 135f, 0f), 1f, RotateMode.Fast)).Append(target.DOScaleY(0.2f, 1f))
			.Insert(0f, target.DOMoveX(4f, sequence.Duration()).SetRelative())
			.SetLoops(4, LoopType.Yoyo);
	}
}
