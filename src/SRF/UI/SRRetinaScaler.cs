/*
 * On start, when the screen reports more than ThresholdDpi, switches the required CanvasScaler to
 * constant pixel size and multiplies its scale factor by RetinaScale. It can optionally turn off
 * pixel-perfect rendering.
 */
namespace SRF.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof (CanvasScaler))]
	[AddComponentMenu("SRF/UI/Retina Scaler")]
	public class SRRetinaScaler : SRMonoBehaviour
	{
		[SerializeField]
		private bool _disablePixelPerfect;

		[SerializeField]
		private float _retinaScale = 2;

		[SerializeField]
		private int _thresholdDpi = 250;

		public int ThresholdDpi
		{
			get { return _thresholdDpi; }
		}

		public float RetinaScale
		{
			get { return _retinaScale; }
		}

		private void Start()
		{
			float dpi = Screen.dpi;
			// A non-positive dpi means the value is unknown, and the scaler is left untouched.
			if (dpi <= 0)
			{
				return;
			}
			if (dpi > ThresholdDpi)
			{
				CanvasScaler canvas = GetComponent<CanvasScaler>();
				canvas.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;

				// Multiplies the existing factor, e.g. 1 becomes 2 with the default scale on a 326
				// dpi screen.
				canvas.scaleFactor = canvas.scaleFactor*RetinaScale;

				if (_disablePixelPerfect)
				{
					GetComponent<Canvas>().pixelPerfect = false;
				}
			}
		}
	}
}
