/*
 * Reacts to the Level component being added by refreshing level data, and at the target star count
 * shows a celebration and calls EndGame(true).
 */
using Entitas;
using BrataRen.PaintTower.Loading;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas{
    public class LevelSystem : IReactiveSystem, ISetPool{

        private Pool pool;

        public TriggerOnEvent trigger {
            get { return GameMatcher.Level.OnEntityAdded(); }
        }

        public void Execute(List<Entity> entities) {
            foreach(Entity e in entities) {
                Debug.Log("Level system executed");
                GameServices.LevelDataManager.PopulateLevelData();
                // At the target count, the text appears 9 units below the camera's top edge and
                // confetti views 6 and 12 below it. EndGame(true) follows 2 s later.
                if (e.level.starCount == Constants.Gameplay.LEVEL_STAR) {
                    float topYCameraBoundary = Util.GetTopYBoundaryOfMainCamera();
                    FloatingTextMeshManager.CreateFloatingText("LEVEL COMPLETE", new Vector3(0f, topYCameraBoundary - 9f), 2f, null, 3f, new Vector2(500f, 200f));
                    pool.CreateView(AssetLoadingType.ASYNC, "Confetti", true, new Vector3(0f, topYCameraBoundary - 6f), 0f, null, false, Color.white);
                    pool.CreateView(AssetLoadingType.ASYNC, "Confetti", true, new Vector3(0f, topYCameraBoundary - 12f), 0f, null, false, Color.white);
                    Util.DelayedCall(2f, () => {
                        Main.Instance.EndGame(true);
                    });
                    
                }
            }
        }

        void ISetPool.SetPool(Pool pool) {
            this.pool = pool;
        }
    }
}
