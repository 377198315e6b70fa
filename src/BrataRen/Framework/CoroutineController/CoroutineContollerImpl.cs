using System.Collections;
using BrataRen.Framework.SceneAttach;
using UnityEngine;

namespace BrataRen.Framework.CoroutineController
{
  public class CoroutineContollerImpl : ICoroutineController
  {
    public Coroutine StartCoroutine(IEnumerator i_routine)
    {
      return SceneAttachment.AttachCoroutine(i_routine);
    }
  }
}
