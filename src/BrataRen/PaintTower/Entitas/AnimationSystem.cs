/*
 * Scrolls the view down once a placed piece pushes the tower past its height limit. Each frame
 * Execute looks at entities carrying InputPiece. For a placed one it compares camera y plus tower
 * height with TowerUtil's limit, and after a 0.1 s delay lerps the camera and every Movable entity
 * down by the excess. The running flag, mirrored into AnimationManager, blocks a new scroll until
 * the current one ends, and the placed entity loses its InputPiece component whether or not a
 * scroll starts.
 */
using Entitas;
using BrataRen.Framework.SceneAttach;
using System.Collections;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas{
    public class AnimationSystem : IExecuteSystem, ISetPool, IInitializeSystem {

        private Pool pool;
        private Group movableGroup;
        private Group inputGroup;

        /// <summary>
        /// SetPool must have run first, since both groups are read from the pool here.
        /// </summary>
        public void Initialize() {
            running = false;
            movableGroup = pool.GetGroup(GameMatcher.Movable);
            inputGroup = pool.GetGroup(GameMatcher.InputPiece);
            animationDuration = 0f;
        }

        public void Execute() {
            foreach (Entity e in inputGroup.GetEntities()) {
                if(!running && e.hasInputPiece && e.inputPiece.isPlaced) {
                    float heightDiff = Camera.main.transform.position.y + pool.towerHeight.height;
                    if(heightDiff > TowerUtil.GetTowerHeightLimit()) {
                        heightDiff = heightDiff - TowerUtil.GetTowerHeightLimit();
                        movableGroup = pool.GetGroup(GameMatcher.Movable);
                        SetRunning(true);
                        // The scroll lasts 0.2 s per unit of excess, with a 0.5 s floor. Camera y
                        // 4 plus height 8 is 12; against a limit of 10 the excess is 2, giving
                        // max(0.4, 0.5) = 0.5 s. An excess of 5 gives 1 s.
                        animationDuration = Mathf.Max(0.2f * heightDiff, 0.5f);
                        GameServices.AnimationManager.SetAnimationDuration(animationDuration);
                        Util.DelayedCall(0.1f, () => {
                            // A game that ended within the delay is torn down (its pool reset): its
                            // camera and tower data are not touched any more.
                            if (!pool.hasTowerHeight) return;
                            Vector3 lerpPosCamera = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - heightDiff, Camera.main.transform.position.z);
                            SceneAttachment.AttachCoroutine(LerpPosition(Camera.main.transform, animationDuration, lerpPosCamera));
                            GameServices.TowerDataManager.SetCameraPosition(lerpPosCamera);
                            for (int i = 0; i < movableGroup.GetEntities().Length; ++i) {
                                Entity entity = movableGroup.GetEntities()[i];
                                GameObject pieceContainer = entity.view.gameObject;
                                // Each Movable entity keeps its own z but is sent to the camera's
                                // target x and y.
                                lerpPosCamera = new Vector3(lerpPosCamera.x, lerpPosCamera.y, pieceContainer.transform.position.z);
                                SceneAttachment.AttachCoroutine(LerpPosition(entity.view.gameObject.transform, animationDuration, lerpPosCamera));
                            }
                            // Running is cleared just after the lerps end, timed from when they
                            // start, which is 0.1 s after the scroll began.
                            Util.DelayedCall(animationDuration + 0.01f, () => {
                                SetRunning(false);
                            });
                        });
                    }
                    e.RemoveInputPiece();
                    if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode())) { 
                        GameServices.ScoreManager.SetScoreAction();
                    }
                }
            }
        }

        /// <summary>
        /// Moves transform from where it is to targetPos over time seconds. The lerp factor falls
        /// from 1 to 0 as time counts down, and the last line sets targetPos exactly once the
        /// countdown ends.
        /// </summary>
        IEnumerator LerpPosition(Transform transform, float time, Vector3 targetPos) {
            Vector3 originalPos = transform.position;
            float originalTime = time;
            while (time > 0f) {
                time -= Time.deltaTime;
                transform.position = Vector3.Lerp(targetPos, originalPos, time / originalTime);
                yield return null;
            }
            transform.position = targetPos;
        }

        private void SetRunning(bool running) {
            GameServices.AnimationManager.SetAnimationRunningState(running);
            this.running = running;
        }

        private bool running;
        private float animationDuration;

        void ISetPool.SetPool(Pool pool) {
            this.pool = pool;
        }
    }
}
