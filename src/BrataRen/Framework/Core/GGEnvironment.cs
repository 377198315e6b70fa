namespace BrataRen.Framework.Core
{
  public enum GGEnvironment
  {
    UNKNWON,
    DEVELOPMENT,
    TEST,
    STAGING,
    PRODUCTION
  }
}
