namespace BrataRen.Framework.Context
{
  /// <summary>
  /// Fills Context: BeginContext(name), PutData for each key, EndContext.
  /// </summary>
  public class ContextBuilder
  {
    private string current;

    public static ContextBuilder Create()
    {
      return new ContextBuilder();
    }

    public ContextBuilder BeginContext(string i_name)
    {
      current = i_name;
      return this;
    }

    /// <summary>
    /// Without overwrite a key already in the context keeps its value.
    /// </summary>
    public ContextBuilder PutData(string i_key, object i_value, bool i_overwrite = false)
    {
      Context.GetInstance().PutData(current, i_key, i_value, i_overwrite);
      return this;
    }

    public ContextBuilder EndContext()
    {
      current = null;
      return this;
    }
  }
}
