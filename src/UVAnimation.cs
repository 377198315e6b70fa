/*
 * Scrolls a RawImage texture vertically by shifting uvRect.y on unscaled time and wrapping
 * anything past 1 back to 0; a speed of 0.5 loops every 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class UVAnimation : MonoBehaviour {
	bool animate;
	RawImage image;
	public float animationSpeed;

	void Awake(){
		animate = true;
		image = GetComponent<RawImage>();
	}
	void Update () {
		Rect rect = image.uvRect;
		if (animate) {
			rect.y += Time.unscaledDeltaTime * animationSpeed;

			if (rect.y > 1)
				rect.y = 0;

			image.uvRect = rect;
		} else if (System.Math.Abs (rect.y) > 0f) {
			rect.y = 0f;
			image.uvRect = rect;
		}
	}
		
	public void SetAnimationState(bool enable)
	{
		animate = enable;
	}
}
