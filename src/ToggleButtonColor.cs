/*
 * Tints a button's icon image with an on or off colour, using the first child's Image when no
 * target is assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[RequireComponent(typeof(Button))]
public class ToggleButtonColor : MonoBehaviour
{
	[SerializeField] Color onColor;
	[SerializeField] Color offColor;
	bool isOn = false;
	[SerializeField] Image targetImage;

	void Awake()
	{
		if (targetImage == null)
		{
			// GetChild(0) needs at least one child to exist here.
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
			targetImage.color = isOn ? onColor : offColor;
			targetImage.SetNativeSize();
		}
	}
}
