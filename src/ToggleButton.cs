/*
 * Shows an on or off sprite on a button's icon image, falling back to the first child's Image when
 * none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[RequireComponent(typeof(Button))]
public class ToggleButton : MonoBehaviour
{
	[SerializeField] Sprite onSprite;
	[SerializeField] Sprite offSprite;
	bool isOn = false;
	[SerializeField] Image targetImage;

	void Awake()
	{
		if (targetImage == null)
		{
			Transform iconTransform = this.transform.GetChild(0);

			if (iconTransform != null)
			{
				targetImage = iconTransform.GetComponent<Image>();
			}
		}
	}

	public void Toggle(bool value)
	{
		isOn = value;

		if (targetImage != null)
		{
			targetImage.sprite = isOn ? onSprite : offSprite;
			// Resizes the image to the new sprite's native pixel size, since the two sprites may
			// differ in size.
			targetImage.SetNativeSize();
		}
	}
}
