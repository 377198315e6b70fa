using System;
using System.Collections;
using BrataRen.Framework.Logger;
using BrataRen.Framework.SceneAttach;
using Debug = UnityEngine.Debug;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas
{
	public static class ViewUtil
	{
		private static LogWriter logger = GGLogger.GetLogWriter("ViewUtil");

		/// <summary>
		/// This method loads the instance of a view from resource folder
		/// and returns it as a GameObject after adding the view component.
		/// This method will try to load the asset immediately. In order to
		/// ensure loading time try not to use it for heavy assets.
		/// </summary>
		/// <param name='name'>
		/// Name of the asset file.
		/// </param>
		/// <param name='initialPosition'>
		/// Initial position of the view.
		/// </param>
		/// <param name='initialRotation'>
		/// Initial rotation of the view. (degree in Z Axis)
		/// </param>
		/// <param name='parent'>
		/// Parent object of the inited view.
		/// </param>
		public static GameObject LoadView(
			string name,
			Vector3? initialPosition = null,
			float initialRotation = 0,
			Transform parent = null
		)
		{
			// Returns null if no resource has this name, because CreateView logs and returns null
			// for a missing object.
			return CreateView(
				Resources.Load<GameObject>(name),
				initialPosition,
				initialRotation,
				parent
				);
		}

		/// <summary>
		/// This method loads the instance of the given resource and 
		/// returns it as a GameObject after adding the view component.
		/// This method will try to load the asset immediately. In order to
		/// ensure loading time try not to use it for heavy assets.
		/// That mehthod can be used for both asset or prefabs.
		/// </summary>
		/// <param name='resourceObject'>
		/// Resource to be instantiated into a view.
		/// </param>
		/// <param name='initialPosition'>
		/// Initial position of the view.
		/// </param>
		/// <param name='initialRotation'>
		/// Initial rotation of the view. (degree in Z Axis)
		/// </param>
		/// <param name='parent'>
		/// Parent object of the inited view.
		/// </param>
		public static GameObject CreateView(
			GameObject resourceObject,
			Vector3? initialPosition = null,
			float initialRotation = 0,
			Transform parent = null
		)
		{
			// A missing resource is logged as critical and gives null instead of throwing. Callers
			// must check the result.
			if (resourceObject == null)
			{
				logger.Critical("Resource object is null. Cannot instantiate the Resource object as GameObject.");
				return null;
			}
			// A null position places the view at the origin. The rotation is in degrees around Z
			// only, so 90 gives Euler(0, 0, 90).
			return GameObject.Instantiate(
				resourceObject,
				initialPosition.HasValue ? initialPosition.Value : Vector3.zero,
				Quaternion.Euler(0, 0, initialRotation),
				parent
			);
		}
		
		/// <summary>
		/// This method loads the instance of a view from resource folder
		/// and returns after adding the view component is loaded.
		/// This method does not load the asset immediately, but it performs
		/// a delayed async operation. In this way, loading heavy assets do not
		/// affect the frame time and prevent lag.
		/// </summary>
		/// <param name='name'>
		/// Name of the asset file.
		/// </param>
		/// <param name='onComplete'>
		/// Event that will be called after loading completed.
		/// </param>
		/// <param name='onFail'>
		/// Event to be called if any exception or failure occured.
		/// </param>
		/// <param name='initialPosition'>
		/// Initial position of the view.
		/// </param>
		/// <param name='initialRotation'>
		/// Initial rotation of the view. (degree in Z Axis)
		/// </param>
		/// <param name='parent'>
		/// Parent object of the inited view.
		/// </param>
		public static void LoadViewAsync(
			string name,
			Action<GameObject> onComplete,
			Action onFail = null,
			Vector3? initialPosition = null,
			float initialRotation = 0,
			Transform parent = null
		)
		{
			// The request starts now, but the GameObject is created later by a coroutine attached
			// to the scene.
			var resourceRequest = Resources.LoadAsync(name);
			SceneAttachment.AttachCoroutine(CheckResourceLoad(
				resourceRequest, name, onComplete, onFail, initialPosition, initialRotation, parent
			));
		}

		static IEnumerator CheckResourceLoad(
			ResourceRequest resourceRequest,
			string name,
			Action<GameObject> onComplete,
			Action onFail,
			Vector3? initialPosition,
			float initialRotation,
			Transform parent
		)
		{
			// Polls once per frame until Unity reports the request done.
			while (!resourceRequest.isDone)
			{
				yield return null;
			}

			try
			{
				// An asset that is not a GameObject is treated the same as a missing one and goes
				// to onFail.
				var resourceObject = resourceRequest.asset as GameObject;
				if (resourceObject == null)
				{
					logger.Warning("Asset '" + name + "' cannot loaded.");
					if (onFail != null) onFail();
					yield break;
				}
				var gameObject = CreateView(
					resourceObject,
					(initialPosition.HasValue ? initialPosition.Value : Vector3.zero),
					initialRotation,
					parent
				);
				// CreateView returns null instead of throwing, so that case also goes to onFail.
				if (gameObject == null)
				{
					logger.Warning("Asset '" + name + "' cannot initialited.");
					if (onFail != null) onFail();
					yield break;
				}
				// onComplete runs inside the try block. An exception thrown by the callback is
				// logged here and does not call onFail.
				onComplete(gameObject);
			}
			catch (Exception e)
			{
				logger.Warning("View Callbacks got exception: " + e.Message);
				Debug.LogException(e);
			}
		}
	}
}
