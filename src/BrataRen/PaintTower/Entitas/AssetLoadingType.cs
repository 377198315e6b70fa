namespace BrataRen.PaintTower.Entitas
{
    // AssetLoadingType Specify the context to instance data asset
    // IMMEDIATE: immediate instancing from the resource area that must be loaded previously.
    //            for instance PrefabSO: simple ScriptableObject data file that watch the Prefabs location
    //            PrefabSO.Prefabs[i].GetComponent<ObjectView>() 
    // ASYNC: async instancing from a heavy resource file.
    // ASYNC_ENGINE: async instancing using unity structure IEnumerator functions and yield
    //            in MonoUnityCommand.compiled version that manages asynchrous process in any MonoBehaviour
    //            that is available for any system (that doesn't have access to static method 
    //            StartCoroutine(IEnumerator _method)
    // NOTE: ASYNC_ENGINE works as ASYNC in PrefabSO case, but allows to create any asset on the async case basically because
    //       UnityEngine.Object.Instantiate is not compatible with thread process.
    //       For instance for Audio we need this option.
    public enum AssetLoadingType
    {
        /// <summary>
        /// IMMEDIATE requires the resource area to be loaded first.
        /// </summary>
        IMMEDIATE,
        ASYNC,
        /// <summary>
        /// Use this for assets that must be created on the engine's main thread, such as audio.
        /// </summary>
        ASYNC_ENGINE
    }
}
