using System.Collections.Generic;
using BrataRen.PaintTower.Bus;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a FloatingText at a world position on the main canvas (or the given parent).
/// </summary>
public static class FloatingTextMeshManager
{
    /// <summary>
    /// A multiplier text is published as MULTIPLAYER_TEXT so the HUD can fly it to its label.
    /// </summary>
    public static void CreateFloatingText(string textToShow, Vector3? worldPosition = null, float timeOnScreen = 1, int? translation = null, float scaleFactor = 3, Vector2? rectTransformSize = null, Color? fontColor = null, int? fontSize = null, Transform parent = null, TextAlignmentOptions alignment = TextAlignmentOptions.Center, bool isCJK = false, bool isMultiplier = false)
    {
        Transform canvas = parent ?? GameObject.FindGameObjectWithTag("MainCanvas").transform;
        Vector3? position = worldPosition.HasValue ? canvas.InverseTransformPoint(worldPosition.Value) : (Vector3?)null;
        FloatingText.Instance.Create(textToShow, position, timeOnScreen, translation, scaleFactor, rectTransformSize, fontColor, fontSize ?? 40, alignment, null, canvas, isCJK);

        if (isMultiplier)
        {
            // Create appends the text as the canvas's last child.
            SimpleBus.PublishGameEvent(GameEvent.MULTIPLAYER_TEXT, new Dictionary<string, object>
            {
                { "textGameObject", canvas.GetChild(canvas.childCount - 1).gameObject }
            });
        }
    }
}
