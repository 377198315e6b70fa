using System;

namespace BrataRen.Framework.Core
{
  public static class CommonUtils
  {
    public static string EnumToString(Enum i_value)
    {
      return i_value.ToString();
    }
  }
}
