/*
 * Holds the serializable settings for one direction of a TransitionController move: which effects
 * run as Fade, Scale and Slide flags, their duration and easing, and where a slide starts or ends.
 */
using UnityEngine;

namespace BrataRen.MenuSystem 
{
	[System.Serializable]
	public class Transition
	{
		[SerializeField] public SlideType slideType;
		[SerializeField] public RectTransform slideTransform;
		[SerializeField] public float duration = 1.0f;
		[SerializeField] public LeanTweenType easing = LeanTweenType.linear;
		[SerializeField, EnumFlags] public TransitionType transition = TransitionType.Fade;
		[SerializeField] public SlideTarget slideTarget = SlideTarget.Down;
		[SerializeField] public Vector2 slidePosition = Vector2.zero;
	}
}
