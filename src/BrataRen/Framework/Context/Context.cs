using System.Collections.Generic;

namespace BrataRen.Framework.Context
{
  /// <summary>
  /// Named contexts of configuration values, filled by ContextBuilder and read back by key.
  /// </summary>
  public class Context
  {
    private static Context instance;

    private readonly Dictionary<string, Dictionary<string, object>> contexts = new Dictionary<string, Dictionary<string, object>>();

    public static Context GetInstance()
    {
      return instance ?? (instance = new Context());
    }

    public bool ContainsData(string i_context, string i_key)
    {
      return contexts.ContainsKey(i_context) && contexts[i_context].ContainsKey(i_key);
    }

    /// <summary>
    /// Null when the key is missing.
    /// </summary>
    public object GetData(string i_context, string i_key)
    {
      return ContainsData(i_context, i_key) ? contexts[i_context][i_key] : null;
    }

    internal void PutData(string i_context, string i_key, object i_value, bool i_overwrite)
    {
      if (!contexts.ContainsKey(i_context))
      {
        contexts[i_context] = new Dictionary<string, object>();
      }
      if (i_overwrite || !contexts[i_context].ContainsKey(i_key))
      {
        contexts[i_context][i_key] = i_value;
      }
    }
  }
}
