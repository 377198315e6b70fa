using System;
using UnityEngine;

namespace BrataRen.Framework.Core
{
  public static class GGDeviceInfo
  {
    /// <summary>
    /// True for notched tall screens (19.5:9, long side over 2.1 times the short side).
    /// </summary>
    public static bool IsPhoneX()
    {
      return Math.Max(Screen.width, Screen.height) > 2.1f * Math.Min(Screen.width, Screen.height);
    }
  }
}
