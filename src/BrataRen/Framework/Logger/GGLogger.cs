using System;

namespace BrataRen.Framework.Logger
{
  public static class GGLogger
  {
    public static LogWriter GetLogWriter()
    {
      return new LogWriter(null, false);
    }

    public static LogWriter GetLogWriter(string i_tag)
    {
      return new LogWriter(i_tag, false);
    }

    /// <summary>
    /// Tagged with the type's name; Debug messages print only when verbose.
    /// </summary>
    public static LogWriter GetLogWriter(Type i_type, bool i_verbose = false)
    {
      return new LogWriter(i_type.Name, i_verbose);
    }
  }
}
