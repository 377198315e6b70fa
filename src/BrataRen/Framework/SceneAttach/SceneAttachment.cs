using System.Collections;
using UnityEngine;

namespace BrataRen.Framework.SceneAttach
{
  /// <summary>
  /// Runs coroutines for code that is not a MonoBehaviour, on a hidden object kept across scenes.
  /// </summary>
  public static class SceneAttachment
  {
    private static Runner runner;

    public static Coroutine AttachCoroutine(IEnumerator i_routine)
    {
      if (runner == null)
      {
        GameObject go = new GameObject("SceneAttachment");
        Object.DontDestroyOnLoad(go);
        runner = go.AddComponent<Runner>();
      }
      return runner.StartCoroutine(i_routine);
    }

    public static void KillCoroutine(Coroutine i_coroutine)
    {
      if (runner != null && i_coroutine != null)
      {
        runner.StopCoroutine(i_coroutine);
      }
    }

    private class Runner : MonoBehaviour
    {
    }
  }
}
