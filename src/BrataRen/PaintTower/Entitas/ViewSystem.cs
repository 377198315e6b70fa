/*
 * Creates a GameObject view for each entity that gets an asset component, and then links that view
 * back to the entity. IMMEDIATE assets are built inside the group's add event. Every other entity
 * reaches Execute through the reactive trigger. There, ASYNC_ENGINE assets load in the background,
 * and all other assets load at once. SetPool must run before Initialize, because Initialize reads
 * the pool.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;
using BrataRen.Framework.Logger;
using BrataRen.Framework.SceneAttach;

namespace BrataRen.PaintTower.Entitas {
	/// <summary>
	/// View System that handles loading views for entities.
	/// </summary>
	public class ViewSystem : ISetPool, IInitializeSystem, IReactiveSystem {

		private Pool pool;
		private Transform rootContainer;
		private Transform container;
		private Group loadedGroup;
		private Group unloadedGroup;
		private LogWriter logger = GGLogger.GetLogWriter("ViewSystem");

		public ViewSystem(Transform rootContainer) {
			this.rootContainer = rootContainer;
		}
		public TriggerOnEvent trigger { get { return GameMatcher.Asset.OnEntityAdded(); } }
		public void SetPool(Pool pool) {
			this.pool = pool;
		}
		public void Initialize() {
			container = new GameObject(pool.metaData.poolName + " View").transform;
			container.SetParent(rootContainer);
			unloadedGroup = pool.GetGroup(GameMatcher.Asset);
			unloadedGroup.OnEntityAdded += UnloadedGroup_OnEntityAdded;
		}
		private void UnloadedGroup_OnEntityAdded(Group group, Entity entity, int index, IComponent component) {
			// An entity that already has a view is skipped, so it never gets a second one.
			if (!entity.hasAsset || entity.hasView) return;

			var assetData = entity.asset;
			var loadingType = assetData.loadingType;

			// IMMEDIATE assets are created right away in the event. Execute then skips them
			// because they already have a view.
			if(loadingType == AssetLoadingType.IMMEDIATE) {
				LoadViewImmediately(entity, entity.asset);
			}

		}
		public void Execute(List<Entity> entities) {

			foreach(var entity in entities) {
				// This check also skips IMMEDIATE entities that already received a view in the add
				// event.
				if(entity.hasView || ! entity.hasAsset) continue;

				var assetData = entity.asset;
				var loadingType = assetData.loadingType;

				// Only ASYNC_ENGINE loads in the background. Every other loading type, including
				// IMMEDIATE if it still has no view, is created in the same frame.
				if(loadingType == AssetLoadingType.ASYNC_ENGINE) {
					var strongRef = entity;
					// If loading fails, no failure callback is given, so the entity stays without
					// a view.
					ViewUtil.LoadViewAsync(
					  assetData.name,
					  (gameObject) => {
						  SetGameObjectProperties(gameObject, strongRef, assetData.parent);
					  },
					  null,
					  assetData.initialPosition,
					  assetData.initialRotation,
					  assetData.parent
					);
				}
				else {
					LoadViewImmediately(entity, assetData);
				}

			}
		}

		private void LoadViewImmediately(Entity entity, AssetComponent assetData) {
			// An object taken from the pool comes back with no placement, so the block below
			// places it. A freshly loaded view is already placed by Instantiate.
			var gameObj = assetData.useObjectPool ? ObjectPool.GetInstance().GetObject(assetData.name) : ViewUtil.LoadView(
					assetData.name,
					assetData.initialPosition,
					assetData.initialRotation,
					assetData.parent
					);
			if (assetData.useObjectPool)
            {			
				if (assetData.parent != null)
                {
					gameObj.transform.position = assetData.initialPosition;
					// When worldPositionStays is false, the local position is kept. The position
					// set just above then becomes the local offset under the parent.
					gameObj.transform.SetParent(assetData.parent, assetData.worldPositionStays);
					if (assetData.worldPositionStays)
					{
						gameObj.transform.position = assetData.initialPosition;
						gameObj.transform.rotation = Quaternion.Euler(0, 0, assetData.initialRotation);
					}
				}
				else
				{
					// A null parent moves the object to the scene root, so the position and
					// rotation set below are in world space.
					gameObj.transform.SetParent(assetData.parent, assetData.worldPositionStays);

					gameObj.transform.position = assetData.initialPosition;
					gameObj.transform.rotation = Quaternion.Euler(0, 0, assetData.initialRotation);
				}
				// The scale is reset because a reused object may keep the scale it had before.
				gameObj.transform.localScale = Vector3.one;

				if (gameObj.GetComponent<SpriteRenderer>() != null)
                {
					gameObj.GetComponent<SpriteRenderer>().color = assetData.color;
				}
				gameObj.SetActive(true);
			}
			 

			SetGameObjectProperties(gameObj, entity, assetData.parent);
        }

		private void SetGameObjectProperties(GameObject gameObject, Entity entity, Transform parent = null) {
			// The object is linked to the entity before AddView records it on the entity.
			gameObject.Link(entity, pool);
			entity.AddView(gameObject);
		}


	}


}
