/*
 * Three pre-destroy hooks for view objects, each implementing IViewAsyncDestroyHelper. Each
 * OnBeforeDestroy gets a completion callback, which RemoveViewSystem uses to finish returning or
 * destroying the object. The bubble hook shows its second child and shrinks itself.
 * RBDestroyHelper destroys the entities linked to itself and its descendants. The tile hook moves
 * itself under Main.Instance and calls back at once.
 */
using System;
using System.Collections;
using Entitas;
using BrataRen.Framework;
using UnityEngine;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework.Logger;
using BrataRen.PaintTower.Entitas;

namespace BrataRen.PaintTower
{
    /// <summary>
    /// 보드에 위치한 블록이 삭제될 때의 추가 연출을 정의한 클래스
    /// </summary>
    public class BubbleDestroyHelper : MonoBehaviour, IViewAsyncDestroyHelper
	{
        public void OnBeforeDestroy(Action onComplete)
        {
            transform.GetChild(1).gameObject.SetActive(true);
            SceneAttachment.AttachCoroutine(LerpScale(0.2f, Vector3.zero));
            // The callback runs on its own real-time delay, not when LerpScale finishes, so the
            // object can be handed back before or after it reaches zero scale.
            Util.RealTimeDelayedCall(Constants.Animation.BUBBLE_REMOVE_DURATION, onComplete);
        }

        private IEnumerator LerpScale(float time, Vector3 targetScale)
        {
            Vector3 originalScale = transform.localScale;
            float originalTime = time;
            while (time > 0.0f)
            {
                time -= Time.unscaledDeltaTime;
                // time / originalTime falls from 1 to 0, so the scale moves from the original
                // toward the target; halfway through the duration it is halfway there.
                transform.localScale = Vector3.Lerp(targetScale, originalScale, time / originalTime);
                yield return null;
            }
            transform.localScale = (targetScale);
        }
	}

    public class RBDestroyHelper : MonoBehaviour, IViewAsyncDestroyHelper
    {
        public void OnBeforeDestroy(Action onComplete)
        {
            foreach (var child in GetComponentsInChildren<Transform>(true))
            {
                // Entity가 없는 오브젝트라면 렌더링 타입이 아니라는 것이고 중복삭제되므로 체크 후 삭제한다
                if (child.gameObject.GetEntityLink().entity != null) {
                	Pools.sharedInstance.game.DestroyEntity(child.gameObject.GetEntityLink().entity);
                }

            }
            Util.DelayedCall(0.5f, onComplete);
        }
    }

    public class TileDestroyHelper : MonoBehaviour, IViewAsyncDestroyHelper
    {
        public void OnBeforeDestroy(Action onComplete)
        {
            transform.SetParent(Main.Instance.transform);
            onComplete();
        }
    }
}
