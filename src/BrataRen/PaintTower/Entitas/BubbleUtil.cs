/*
 * Static helpers behind bubbles. They roll a random type and a screen-edge position for a new
 * bubble, and map a type to its asset name and pop text. ApplyBubbleReward is called by
 * BubbleSystem on a pop. A static counter tallies every power-up rolled; it lasts for the whole
 * process and is reset only through SetPowerupBubbleCount.
 */
using Entitas;
using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Loading;
using BrataRen.PTLib.Social.DB;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.PaintTower.Entitas {

    public static class BubbleUtil {

        private static int powerupBubbleCount = 0;
        
        /// <summary>
        /// POWER_UP and any type without a case give an empty string.
        /// </summary>
        public static string GetBubbleTypeText(BubbleType type) {
            string text = string.Empty;
            switch (type) {
                case BubbleType.SCORE_5:
                    text = "+5";
                    break;
                case BubbleType.SCORE_10:
                    text = "+10";
                    break;
                case BubbleType.SCORE_15:
                    text = "+15";
                    break;
                case BubbleType.MULTIPLAYER_1:
                    text = "x1";
                    break;
                case BubbleType.MULTIPLAYER_2:
                    text = "x2";
                    break;
                case BubbleType.POWER_UP:
                    text = string.Empty;
                    break;

            }
            return text;
        }

        /// <summary>
        /// Score bubbles add 5, 10 or 15 points, then call SetScoreAction at once. Multiplier
        /// bubbles raise the multiplier by 1 or 2 and call SetScoreMultiplierAction 1.5 s later. A
        /// power-up bubble publishes POWERUP_BUBBLE_POPPED and a POWERUP event carrying type
        /// "click" and amount 0.
        /// </summary>
        public static void ApplyBubbleReward(BubbleType type) {
            switch (type) {
                case BubbleType.SCORE_5:
                    GameServices.ScoreManager.AddScoreToDB(5, true);
                    GameServices.ScoreManager.SetScoreAction();
                    break;
                case BubbleType.SCORE_10:
                    GameServices.ScoreManager.AddScoreToDB(10, true);
                    GameServices.ScoreManager.SetScoreAction();
                    break;
                case BubbleType.SCORE_15:
                    GameServices.ScoreManager.AddScoreToDB(15, true);
                    GameServices.ScoreManager.SetScoreAction();
                    break;
                case BubbleType.MULTIPLAYER_1:
                    GameServices.ScoreManager.IncreaseScoreMultiplierToDB(1);
                    Util.DelayedCall(1.5f, () => { GameServices.ScoreManager.SetScoreMultiplierAction(); });
                    break;
                case BubbleType.MULTIPLAYER_2:
                    GameServices.ScoreManager.IncreaseScoreMultiplierToDB(2);
                    Util.DelayedCall(1.5f, () => { GameServices.ScoreManager.SetScoreMultiplierAction(); });
                    break;
                case BubbleType.POWER_UP:
                    SimpleBus.PublishGameEvent(GameEvent.POWERUP_BUBBLE_POPPED, null);
                    SimpleBus.PublishGameEvent(GameEvent.POWERUP, new System.Collections.Generic.Dictionary<string, System.Object> {
                            { "type", "click" },
                            { "amount", 0 }
                        });
                    break;
            }
        }

        public static BubbleType GetRandomBubbleType() {
            // Integer Random.Range excludes its upper bound, so spawnRate is 0–99. Values below 20
            // give a power-up, a 20% chance.
            int spawnRate = UnityEngine.Random.Range(0, 100);
            if(spawnRate < 20) {
                powerupBubbleCount++;
                return BubbleType.POWER_UP;
            } else {
                // The other 80% picks 0–4 uniformly and casts it, giving whichever BubbleType
                // members hold those values.
                int rand = UnityEngine.Random.Range(0, 5);
                return (BubbleType) rand;
            }
        }

        public static Vector3 GetRandomBubblePosition() {
            Vector3 worldCornerBottomLeft = Camera.main.ScreenToWorldPoint(Vector3.zero);
            Vector3 worldCornerTopRight = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight));
            // The default is the left edge: x 2–5 units in from the left, y from 8 above the
            // bottom to 7 below the top.
            float posX = UnityEngine.Random.Range(worldCornerBottomLeft.x + 2, worldCornerBottomLeft.x + 5);
            float posY = UnityEngine.Random.Range(worldCornerBottomLeft.y + 8, worldCornerTopRight.y - 7);
            int alternateSide = UnityEngine.Random.Range(0, 2);
            // Half the time the left-edge values are discarded for the right edge: x 2–5 in from
            // the right, y starting 13 above the bottom.
            if(alternateSide == 0) 
            {
                posX = UnityEngine.Random.Range(worldCornerTopRight.x - 2, worldCornerTopRight.x -5);
                posY = UnityEngine.Random.Range(worldCornerBottomLeft.y + 13, worldCornerTopRight.y - 7);
            }
            return new Vector3(posX, posY, 0);
        }

        /// <summary>
        /// Asset names loaded by BubbleSystem: power-ups use their own prefab, and every other type
        /// shares one.
        /// </summary>
        public static string GetBubbleName(BubbleType type) {
            switch (type) {
                case BubbleType.POWER_UP:
                    return "PowerupBubble";
                default:
                    return "Bubble";
            }
        }

        public static int GetPowerupBubbleCount() {
            return BubbleUtil.powerupBubbleCount;
        }

        public static void SetPowerupBubbleCount(int count) {
            BubbleUtil.powerupBubbleCount = count;
        }
    }
}
