/*
 * Shows short-lived popup text. A single asset loaded from Resources supplies the default font,
 * colour, size, position and rise; Create builds a TextMeshProUGUI object, grows it and moves it
 * up over timeOnScreen, and destroys it when the move ends.
 */
using UnityEngine;
using TMPro;

[CreateAssetMenu]
public class FloatingText : ScriptableObject
{

    [SerializeField] TMP_FontAsset defaultFont;
    [SerializeField] TMP_FontAsset defaultCJKFont;
    [SerializeField] Vector2 defaultRectSize;
    [SerializeField] Color defaultColor = Color.white;
    [SerializeField] int defaultFontSize = 50;
    [SerializeField] Vector3 defaultPosition = Vector3.zero;
    [SerializeField] float defaultTranslation = 50;

    private static FloatingText instance;

    public static FloatingText Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.Load<FloatingText>("FloatingText");
            return instance;
        }
    }
    public void Create(string textToShow, Vector3? popupPosition = null, float timeOnScreen = 1, int? translation = null, float scaleFactor = 3, Vector2? rectTransformSize = null, Color? fontColor = null, int fontSize = 40, TextAlignmentOptions alignment = TextAlignmentOptions.Center, TMP_FontAsset fontToUse = null, Transform parent = null, bool isCJK = false)
    {
        // Needs either parent or an object tagged MainCanvas, since the lookup result is
        // dereferenced directly; reparenting keeps world position, so local scale is reset to one
        // before sizing.
        GameObject container = new GameObject("tempTextGC", typeof(CanvasRenderer), typeof(TextMeshProUGUI));
        
        // set parent to be MainCanvas
		container.transform.SetParent(parent ?? GameObject.FindGameObjectWithTag("MainCanvas").transform);

        // size and scale settings
        container.transform.localScale = Vector3.one;
        container.GetComponent<RectTransform>().sizeDelta = rectTransformSize.HasValue ? rectTransformSize.Value : defaultRectSize;
        container.GetComponent<RectTransform>().anchoredPosition3D = popupPosition.HasValue ? popupPosition.Value : defaultPosition;

        // set the floating text property
        TextMeshProUGUI floatingText = container.GetComponent<TextMeshProUGUI>();
        // An explicit font wins; otherwise isCJK picks between the two default fonts.
        floatingText.font = fontToUse == null ? (isCJK ? defaultCJKFont : defaultFont) : fontToUse;
        floatingText.color = fontColor.HasValue ? fontColor.Value : defaultColor;
        floatingText.fontSize = fontSize;
        floatingText.fontSizeMax = 250;
        floatingText.fontSizeMin = 14;
        // Empty or null text is shown as the literal ERROR rather than a blank popup.
        floatingText.text = string.IsNullOrEmpty(textToShow) ? "ERROR" : textToShow;
        floatingText.alignment = alignment;
        // The popup ignores raycasts, so it never blocks clicks on UI beneath it.
        floatingText.raycastTarget = false;


        // effect to scale up larger the over time
        LeanTween.scale(container,
                        scaleFactor * Vector3.one,
                        timeOnScreen);
        // The rise is cast to int, so a default of 50.7 would rise 50; only this move tween, not
        // the parallel scale tween, destroys the container, and both share timeOnScreen.
        LeanTween.moveLocalY(container, container.transform.localPosition.y + (int)(translation.HasValue ? translation.Value : defaultTranslation), timeOnScreen)
                    .setEase(LeanTweenType.easeOutCubic)
                    .setOnComplete(() =>
                    {
                        // Covers the container having been destroyed earlier, for example together
                        // with its parent.
                        if (container != null)
                        {
                            GameObject.Destroy(container);
                        }
                    });

    }

}
