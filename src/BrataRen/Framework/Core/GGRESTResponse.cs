namespace BrataRen.Framework.Core
{
  public class GGRESTBaseResponse
  {
  }

  public class GGRESTErrorResponse
  {
  }
}
