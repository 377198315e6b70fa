/*
 * Shows the shadow cells that match the current input positions. Each time the InputPosition
 * component is added or removed, each ShadowTile's position is checked against that list and its
 * first child is toggled. A newly shown child starts at double scale and shrinks back to one; a
 * hidden child is reset to unit scale. Initialize must run first, since it caches the group.
 */
using System.Collections;
using System.Collections.Generic;
using Entitas;
using BrataRen.Framework.SceneAttach;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas
{
    /// <summary>
    /// 입력된 포지션의 그림자 그리드를 활성화하는 시스템
    /// 그림자 그리드마다 입력 좌표 리스트와 그림자 좌표를 비교하여 그리드를 활성화
    /// <list type="bullet">
    /// <item><description>pool.GetGroup(GameMatcher.InputPosition).GetSingleEntity().inputPosition.positions</description></item>
    /// <item><description>shadowGroup.GetEntities()[i].shadowTile.position</description></item>
    /// </list>
    /// </summary>
    public class ShadowTileSystem : IInitializeSystem, ISetPool, IReactiveSystem
    {
        private Pool pool;
        private Group shadowGroup;
        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        public void Initialize()
        {
            shadowGroup = pool.GetGroup(GameMatcher.ShadowTile);
        }

        public TriggerOnEvent trigger => GameMatcher.InputPosition.OnEntityAddedOrRemoved();

        public void Execute(List<Entity> entities)
        {
            // Reads the single InputPosition entity; once it is removed no shadow tile is active.
            var inputPositionEntity = pool.GetGroup(GameMatcher.InputPosition).GetSingleEntity();
            var activeShadowTiles = inputPositionEntity != null ? inputPositionEntity.inputPosition.positions : new List<IntVector2>();
            foreach (var shadow in shadowGroup.GetEntities())
            {
                if (activeShadowTiles.Contains(shadow.shadowTile.position))
                {
                    // if is not already activated
                    if (!shadow.view.gameObject.transform.GetChild(0).gameObject.activeSelf)
                    {
                        // A tile hidden here was reset to scale 1, so it pops to 2 and shrinks to
                        // 1 over 0.15 seconds. Tiles already showing are skipped, so the pop does
                        // not restart on each trigger.
                        shadow.view.gameObject.transform.GetChild(0).transform.localScale *= 2;
                        shadow.view.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                        SceneAttachment.AttachCoroutine(
                                    LerpScale(shadow.view.gameObject.transform.GetChild(0).transform, Vector3.one, 0.15f)); // 스케일조정
                    }
                }
                else
                {
                    shadow.view.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                    shadow.view.gameObject.transform.GetChild(0).transform.localScale = Vector3.one;
                }
            }
        }
        private IEnumerator LerpScale(Transform transform, Vector3 targetScale, float time)
        {
            Vector3 originalScale = transform.localScale;
            float originalTime = time;
            while (time > 0.0f)
            {
                // Uses scaled time, so a time scale of 0 freezes the shrink, unlike the bubble
                // hook's unscaled timer.
                time -= Time.deltaTime;
                transform.localScale = Vector3.Lerp(targetScale, originalScale, time / originalTime);
                yield return null;
            }
            transform.localScale = targetScale;
        }
    }
}
