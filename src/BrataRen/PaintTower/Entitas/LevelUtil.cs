/*
 * Converts level components to stored LevelData and derives a level's star target from its id.
 */
using Entitas;
using BrataRen.Common.Loading;
using BrataRen.PTLib.Social.DB;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas{

    public static class LevelUtil{
        public static LevelData LevelComponentToLevelData(LevelComponent levelComponent) {
            LevelData levelData = new LevelData();
            levelData.levelId = levelComponent.levelId;
            // Every converted level is stored as unlocked.
            levelData.isUnlocked = true;
            levelData.starCount = levelComponent.starCount;
            return levelData;
        }

        /// <summary>
        /// Three stars per tier step: level 12 is tier 3, so 9 stars; level 60 is tier 6, so 18.
        /// </summary>
        public static int GetLevelStarCount(int levelID) {
            return 3*GetLevelStarConstant(levelID);
        }

        //1. 1-3     
        //2. 4-9
        //3. 10-18  
        //4. 19-39
        //5. 40-54
        //6. 55-postgame
        public static int GetLevelStarConstant(int levelID) {
            // Ids of 3 or less, including zero and negatives, fall in the first tier.
            if (levelID <= 3) {
                return 1;
            } else if (levelID >= 4 && levelID <= 9) {
                return 2;
            } else if(levelID >= 10 && levelID <= 18) {
                return 3;
            } else if(levelID >= 19 && levelID <= 39) {
                return 4;
            } else if(levelID >= 40 && levelID <= 54) {
                return 5;
            } else if (levelID >= 55) {
                return 6;
            } else {
                return 1;
            }
        }
    }
}
