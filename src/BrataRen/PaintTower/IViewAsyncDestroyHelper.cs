/*
 * Hands a view a callback to invoke once its pre-destruction step is done.
 */
using System;

namespace BrataRen.PaintTower {
    public interface IViewAsyncDestroyHelper {
        void OnBeforeDestroy(Action onComplete);
    }
}
