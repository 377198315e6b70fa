namespace BrataRen.Framework.Logger
{
  /// <summary>
  /// Writes tagged messages to the engine log.
  /// </summary>
  public class LogWriter
  {
    private readonly string prefix;
    private readonly bool verbose;

    public LogWriter(string i_tag, bool i_verbose)
    {
      prefix = i_tag == null ? "" : "[" + i_tag + "] ";
      verbose = i_verbose;
    }

    public void Debug(string i_message)
    {
      if (verbose)
      {
        UnityEngine.Debug.Log(prefix + i_message);
      }
    }

    public void Info(string i_message)
    {
      UnityEngine.Debug.Log(prefix + i_message);
    }

    public void Warning(string i_message)
    {
      UnityEngine.Debug.LogWarning(prefix + i_message);
    }

    public void Critical(string i_message)
    {
      UnityEngine.Debug.LogError(prefix + i_message);
    }
  }
}
