/*
 * Holds the seven-colour piece palette and a separate frozen colour. Returns palette entries or
 * blends between neighbouring ones.
 */
using BrataRen.Framework.Services.Interface;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas{
    public static class PieceColorUtil{

        /// <summary>
        /// Sentinel colour index outside the palette; only the single-argument GetPieceColor
        /// recognises it.
        /// </summary>
        public static int FROZEN_COLOR_ID = 100;

        private static readonly Color[] pieceColors = {
            new Color32(255, 171, 0, 255), //orange
            new Color32(168, 100, 168, 255), //purple
            new Color32(239, 108, 0, 255), //dark orange
            new Color32(0, 156, 255, 255), //blue
            new Color32(126, 205, 41, 255), //light green
            new Color32(239, 99, 160, 255), //pink
            new Color32(0, 191, 165, 255), //teal
        };

        /// <summary>
        /// Blends colorIndex toward the next palette entry, wrapping the last onto the first: index
        /// 6 with lerpAmount 0.5 lies halfway to index 0. Valid for indices 0–6 only.
        /// </summary>
        public static Color GetPieceColor(int colorIndex, float lerpAmount) {
            if(colorIndex == pieceColors.Length - 1) {
                return Color.Lerp(pieceColors[colorIndex], pieceColors[0], lerpAmount);
            }
            return Color.Lerp(pieceColors[colorIndex], pieceColors[colorIndex + 1], lerpAmount);
        }
        public static Color GetPieceColor(int colorIndex) {
            if(colorIndex == FROZEN_COLOR_ID) {
                return new Color32(88, 146, 211, 255);
            }
            // Any other index outside 0–6 throws IndexOutOfRangeException.
            return pieceColors[colorIndex];
        }

        public static int GetColorCount() {
            return pieceColors.Length;
        }
    }
}
