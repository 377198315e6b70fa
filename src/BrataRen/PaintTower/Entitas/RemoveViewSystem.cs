using System.Collections.Generic;
using Entitas;
using BrataRen.Framework.Logger;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas
{
    public class RemoveViewSystem : ISetPool, IInitializeSystem, IReactiveSystem, ITearDownSystem
    {
        private readonly LogWriter logger = GGLogger.GetLogWriter("RemoveViewSystem");

        private Pool pool;
        private Group loadedGroup;
        // The asset each view was loaded from, kept because the asset is removed before its view.
        private readonly Dictionary<GameObject, AssetComponent> viewAssets = new Dictionary<GameObject, AssetComponent>();

        /// <summary>
        /// Removing Asset triggers Execute, which then removes View and so sets off the destroy
        /// handler.
        /// </summary>
        public TriggerOnEvent trigger => GameMatcher.Asset.OnEntityRemoved();

        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }
        
        public void Initialize()
        {
            loadedGroup = pool.GetGroup(GameMatcher.View);

            //Subscribe event
            loadedGroup.OnEntityRemoved += LoadedGroup_OnEntityRemoved;
            loadedGroup.OnEntityAdded += (group, entity, index, component) => viewAssets[entity.view.gameObject] = entity.hasAsset ? entity.asset : null;
        }

        private void LoadedGroup_OnEntityRemoved(Group group, Entity entity, int index, IComponent component)
        {
            // The asset is usually gone when this fires, so the one kept for the view is used; a
            // null asset sends the object back to the pool.
            var asset = entity.hasAsset? entity.asset : null;
            var view = (ViewComponent)component;
            var gameObject = view.gameObject;

            if (gameObject == null)
            {
                return;
            }
            if (viewAssets.Remove(gameObject, out var keptAsset))
                asset = keptAsset;

            IViewAsyncDestroyHelper helper = gameObject.GetComponent<IViewAsyncDestroyHelper>();
            // The object is unlinked before any async helper runs, so an entity is never reached
            // through a view that is being destroyed.
            gameObject.Unlink();

            // Inactive objects skip their helper, since coroutines and delays on them would not
            // finish the destroy.
            if(gameObject.activeSelf && helper != null)
            {
                DestroyWithAsyncHelper(helper, gameObject, asset);
            }
            else
                Destroy(gameObject, asset);
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var e in entities)
            {
                if (e.hasView)
                    e.RemoveView();	//Entitas remove the reference of destroyed view
            }
        }

        private void DestroyWithAsyncHelper(IViewAsyncDestroyHelper helper, GameObject gameObject, AssetComponent assetData)
        {
            helper.OnBeforeDestroy(delegate
            {
                Destroy(gameObject, assetData);
            });
        }

        private void Destroy(GameObject gameObject, AssetComponent assetData)
        {
            // Pooled objects go back to the pool unless they were loaded with ASYNC_ENGINE, which
            // are always destroyed.
            if (assetData == null || (assetData.useObjectPool && assetData.loadingType != AssetLoadingType.ASYNC_ENGINE))
            {
                ObjectPool.GetInstance().ReturnObject(gameObject);
            }
            else
                Object.Destroy(gameObject);
        }

        /// <summary>
        /// Removing views on teardown sends each one through the same destroy handler.
        /// </summary>
        public void TearDown()
        {
            //Clear
            foreach(var e in loadedGroup.GetEntities())
            {
                if (e.hasView)
                    e.RemoveView();	//Entitas remove the reference of destroyed view
            }
        }
    }
}
