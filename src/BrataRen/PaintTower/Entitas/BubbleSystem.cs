/*
 * Turns bubble entities into views and resolves pops. When a Bubble component is added, a bubble
 * not yet instantiated gets its asset view and a scale-in, then is marked instantiated. One
 * already instantiated and marked popped shows its floating text, applies its reward through
 * BubbleUtil and is destroyed. The scale-in runs as a coroutine attached through SceneAttachment.
 */
using Entitas;
using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Loading;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas {
    public class BubbleSystem : IReactiveSystem, ISetPool{

        private Pool pool;

        public TriggerOnEvent trigger {
            get { return GameMatcher.Bubble.OnEntityAdded(); }
        }

        public void Execute(List<Entity> entities) {
            foreach(Entity e in entities) {
                if (!e.bubble.isInstantiated) {
                    e.AddAsset(AssetLoadingType.IMMEDIATE, BubbleUtil.GetBubbleName(e.bubble.type), true, e.bubble.position, 0f, null, true, Color.white);
                    // The view starts at zero scale so the 0.8 s coroutine can grow it to full
                    // size. The view must have at least one child for GetChild(0).
                    e.view.gameObject.transform.localScale = Vector3.zero;
                    e.view.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                    BrataRen.Framework.SceneAttach.SceneAttachment.AttachCoroutine(LerpScale(e.view.gameObject.transform, Vector3.one, 0.8f));
                    // An instantiated, unpopped bubble falls through both branches, so a later
                    // trigger on this entity does nothing until isPopped is set.
                    e.ReplaceBubble(e.bubble.type, e.bubble.position, true, false);
                } else if(e.bubble.isPopped) {
                    if (e.bubble.type.Equals(BubbleType.MULTIPLAYER_1) || e.bubble.type.Equals(BubbleType.MULTIPLAYER_2)) {
                        FloatingTextMeshManager.CreateFloatingText(BubbleUtil.GetBubbleTypeText(e.bubble.type), e.bubble.position, 1.5f, null, 1.5f, null, null, null, null, TextAlignmentOptions.Center, false, true);
                    } else if(!e.bubble.type.Equals(BubbleType.POWER_UP)) {
                        FloatingTextMeshManager.CreateFloatingText(BubbleUtil.GetBubbleTypeText(e.bubble.type), e.bubble.position, 1.5f, null, 3f);
                    }
                    BubbleUtil.ApplyBubbleReward(e.bubble.type);
                    pool.DestroyEntity(e);
                }
            }
        }

        /// <summary>
        /// Uses unscaled delta time, so the scale-in still runs while Time.timeScale is zero.
        /// </summary>
        private IEnumerator LerpScale(Transform transform, Vector3 targetScale, float time) {
            Vector3 originalScale = transform.localScale;
            float originalTime = time;
            while (time > 0f) {
                time -= Time.unscaledDeltaTime;
                transform.localScale = Vector3.Lerp(targetScale, originalScale, time / originalTime);
                yield return null;
            }
            transform.localScale = targetScale;
        }

        void ISetPool.SetPool(Pool pool) {
            this.pool = pool;
        }
    }
}
