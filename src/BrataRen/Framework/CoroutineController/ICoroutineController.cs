using System.Collections;
using UnityEngine;

namespace BrataRen.Framework.CoroutineController
{
  public interface ICoroutineController
  {
    Coroutine StartCoroutine(IEnumerator i_routine);
  }
}
