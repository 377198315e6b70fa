/*
 * Animates a UI panel in and out with LeanTween. Awake caches the panel's components and anchored
 * position and computes points just beyond the canvas edges. Appear and Disappear read the In or
 * Out Transition, start a fade, scale and slide tween for each flag set, and hang the caller's
 * callback on the last tween started. Raycasts are blocked while the panel leaves and come back
 * only once an appear finishes.
 */
using UnityEngine;

namespace BrataRen.MenuSystem
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasGroup))]
	public class TransitionController : MonoBehaviour
	{
		[SerializeField] Transition In;
		[SerializeField] Transition Out;

		// Caching
		Canvas canvas;
		CanvasGroup canvasGroup;
		RectTransform canvasRectTransform;
		RectTransform parentRectTransform;
		RectTransform rectTransform;
		/// <summary>
		/// The anchored position at Awake serves as the resting place: Appear slides to it and
		/// Disappear slides away from it.
		/// </summary>
		Vector2 currentPosition;

		// Window which the camera can see
		Bounds totalBounds = new Bounds(Vector3.zero, Vector3.zero);
		float cameraLeftEdge;
		float cameraRightEdge;
		float cameraTopEdge;
		float cameraBottomEdge;

		// World Edges
		Vector3 canvasWorldTopLeft;
		Vector3 canvasWorldTopCenter;
		Vector3 canvasWorldTopRight;
		Vector3 canvasWorldMiddleLeft;
		Vector3 canvasWorldMiddleCenter;
		Vector3 canvasWorldMiddleRight;
		Vector3 canvasWorldBottomLeft;
		Vector3 canvasWorldBottomCenter;
		Vector3 canvasWorldBottomRight;

		/// <summary>
		/// Tweens run on unscaled time, so transitions still play while Time.timeScale is 0.
		/// </summary>
		bool ignoreTimeScale = true;

		void Awake()
		{
			canvas           = GetComponentInParent<Canvas>();
			canvasGroup      = GetComponent<CanvasGroup>();
			canvasRectTransform = canvas.GetComponent<RectTransform>();
			parentRectTransform = transform.parent.GetComponent<RectTransform>();
			rectTransform    = GetComponent<RectTransform>();
			currentPosition  = rectTransform.anchoredPosition;

			// Runs after the caches above are filled, since it reads rectTransform and
			// canvasRectTransform.
			InitBoundaries();
		}

		public void Appear(System.Action OnTransitionComplete = null)
		{
			LTDescr tween = null;

			tween = Fade   (tween, In.easing, In.transition,  0.0f,                   1.0f, In.duration);
			tween = Scale  (tween, In.easing, In.transition, Vector3.zero,        Vector3.one, In.duration);
			tween = Slide  (tween, In.easing, In.transition, GetPosition(In), currentPosition, In.duration);
			// Appended rather than assigned, so a null callback simply becomes this lambda and
			// CompleteTransition always has something to schedule.
			OnTransitionComplete += () => 
			{
				canvasGroup.blocksRaycasts = true;
			};

			CompleteTransition(tween, OnTransitionComplete);
		}

		public void Disappear(System.Action OnTransitionComplete = null)
		{
			// Switched off before any tween starts, so the panel takes no clicks while it leaves.
			canvasGroup.blocksRaycasts = false;

			LTDescr tween = null;

			tween = Fade   (tween, Out.easing, Out.transition,       1.0f,                   0.0f, Out.duration);
			tween = Scale  (tween, Out.easing, Out.transition, Vector3.one,             Vector3.zero, Out.duration);
			tween = Slide  (tween, Out.easing, Out.transition, currentPosition, GetPosition(Out), Out.duration);

			CompleteTransition(tween, OnTransitionComplete);
		}

		void CompleteTransition(LTDescr tween, System.Action OnTransitionComplete)
		{
			if (OnTransitionComplete != null)
			{
				if (tween != null)
				{
					// Only the tween from the last effect that ran carries the callback; all
					// effects of one direction share its duration, so it fires as the group ends.
					tween.setOnComplete (OnTransitionComplete);
				}
				else
				{
					// With no flags set there is no tween to attach to, so the callback goes to
					// Util.FrameDelayedCall with a count of 1.
					Util.FrameDelayedCall (1, OnTransitionComplete);
				}
			}
		}

		void OnAlphaChanged(float value)
		{
			canvasGroup.alpha = value;
		}

		LTDescr Fade(LTDescr tween, LeanTweenType easing, TransitionType transitionType, float from, float to, float duration)
		{
			// Each helper sets the start value at once, so the panel jumps there before the first
			// tween frame, and returns the incoming tween unchanged when its flag is missing; the
			// fade, scale, slide call order decides which tween comes back last.
			if (FlagsHelper.HasFlag(transitionType, TransitionType.Fade))
			{
				OnAlphaChanged (from);

				tween = LeanTween.value (gameObject, OnAlphaChanged, from, to, duration)
									.setEase(easing)
									.setIgnoreTimeScale(ignoreTimeScale);
			}

			return tween;
		}

		LTDescr Scale(LTDescr tween, LeanTweenType easing, TransitionType transitionType, Vector3 from, Vector3 to, float duration)
		{
			if (FlagsHelper.HasFlag(transitionType, TransitionType.Scale))
			{
				rectTransform.localScale = from;

				tween = LeanTween.scale (rectTransform, to, duration)
					             .setEase(easing)
					             .setIgnoreTimeScale(ignoreTimeScale);
			}

			return tween;
		}

		LTDescr Slide(LTDescr tween, LeanTweenType easing, TransitionType transitionType, Vector3 from, Vector3 to, float duration)
		{
			if (FlagsHelper.HasFlag(transitionType, TransitionType.Slide))
			{
				rectTransform.anchoredPosition = from;

				tween = LeanTween.move (rectTransform, to, duration)
								 .setEase(easing)
								 .setIgnoreTimeScale(ignoreTimeScale);
			}

			return tween;
		}

		Vector3 GetPosition(Transition transition)
		{
			Vector3 position = currentPosition;

			// Any slideType other than the three handled keeps the resting position, so such a
			// slide covers no distance.
			switch (transition.slideType)
			{
				case SlideType.Out:
				{
					switch(transition.slideTarget)
					{
						case SlideTarget.Up   : 
							// Converts the world point above the canvas into the parent's local
							// space and keeps only its y, so the panel leaves straight up at its
							// current x and z.
							position = parentRectTransform.InverseTransformPoint(canvasWorldTopCenter);
							position = new Vector3(rectTransform.localPosition.x, position.y, rectTransform.localPosition.z);
							break;
						case SlideTarget.Left : 
							position = parentRectTransform.InverseTransformPoint(canvasWorldMiddleLeft);
							position = new Vector3(position.x, rectTransform.localPosition.y, rectTransform.localPosition.z);
							break;
						case SlideTarget.Right: 
							position = parentRectTransform.InverseTransformPoint(canvasWorldMiddleRight);
							position = new Vector3(position.x, rectTransform.localPosition.y, rectTransform.localPosition.z);
							break;
						case SlideTarget.Down : 
							position = parentRectTransform.InverseTransformPoint(canvasWorldBottomCenter);
							position = new Vector3(rectTransform.localPosition.x, position.y, rectTransform.localPosition.z);
							break;
					}
					break;
				}
				case SlideType.Position:
				{
					position = transition.slidePosition;
					break;
				}
				case SlideType.Transform:
				{
					if (transition.slideTransform != null)
					{
						// An unassigned slideTransform falls back to currentPosition.
						position = transition.slideTransform.anchoredPosition3D;
					}
					break;
				}
			}

			return position;
		}

		void InitBoundaries()
		{
			// Declare boundary sizes
			totalBounds      = new Bounds (Vector3.zero, Vector3.zero);
			totalBounds.size = new Vector3(rectTransform.rect.width, rectTransform.rect.height, 0.0f);

			// Initialize edge values 
			cameraRightEdge  =  (canvasRectTransform.rect.width  / 2.0f) + totalBounds.size.x;
			cameraLeftEdge   = -cameraRightEdge;
			cameraTopEdge    =  (canvasRectTransform.rect.height / 2.0f) + totalBounds.size.y;
			cameraBottomEdge = -cameraTopEdge;

			// Initialize world positions
			canvasWorldTopLeft       = canvasRectTransform.TransformPoint (new Vector3(cameraLeftEdge , cameraTopEdge   , 0.0f));
			canvasWorldTopCenter     = canvasRectTransform.TransformPoint (new Vector3(0.0f           , cameraTopEdge   , 0.0f));
			canvasWorldTopRight      = canvasRectTransform.TransformPoint (new Vector3(cameraRightEdge, cameraTopEdge   , 0.0f));
			canvasWorldMiddleLeft    = canvasRectTransform.TransformPoint (new Vector3(cameraLeftEdge , 0.0f            , 0.0f));
			canvasWorldMiddleCenter  = canvasRectTransform.TransformPoint (new Vector3(0.0f           , 0.0f            , 0.0f));
			canvasWorldMiddleRight   = canvasRectTransform.TransformPoint (new Vector3(cameraRightEdge, 0.0f            , 0.0f));
			canvasWorldBottomLeft    = canvasRectTransform.TransformPoint (new Vector3(cameraLeftEdge , cameraBottomEdge, 0.0f));
			canvasWorldBottomCenter  = canvasRectTransform.TransformPoint (new Vector3(0.0f           , cameraBottomEdge, 0.0f));
			canvasWorldBottomRight   = canvasRectTransform.TransformPoint (new Vector3(cameraRightEdge, cameraBottomEdge, 0.0f));
		}
	}
}
