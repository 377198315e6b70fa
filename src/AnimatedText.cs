/*
 * Eases a Text label's integer toward a new value with LeanTween; the label's text must always
 * parse as an int.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedText : MonoBehaviour
{
    Text animatedText;
    private int targetValue;
    [SerializeField] private float animDuration = .5f;

    private void Start()
    {
        animatedText = gameObject.GetComponent<Text>();
    }

    public void SetInt(int value)
    {
        targetValue = value;
        LeanTween.value(gameObject,int.Parse(animatedText.text), value, animDuration).
            setEase(LeanTweenType.easeInOutQuad).setOnUpdate((float val) =>
            {               
                // Writes only while the label is still short of targetValue in this tween's
                // direction; a newer SetInt replaces targetValue, so with text at 70 heading to
                // 100, a call of SetInt(50) makes the older tween stop writing while the new one
                // counts down.
                if (value >= int.Parse(animatedText.text) && targetValue>int.Parse(animatedText.text))
                {
                    animatedText.text = ((int)val).ToString();
                }
                else if(value <= int.Parse(animatedText.text) && targetValue < int.Parse(animatedText.text))
                {
                    animatedText.text = ((int)val).ToString();
                }
            });        
    }

}
