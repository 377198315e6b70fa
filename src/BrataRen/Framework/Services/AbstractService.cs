using BrataRen.Framework.Logger;

namespace BrataRen.Framework.Services
{
  /// <summary>
  /// Base of framework services; their [ServiceDependency] fields are filled by ServiceLocator.
  /// </summary>
  public abstract class AbstractService
  {
    protected LogWriter logger;

    protected AbstractService(LogWriter i_logger)
    {
      logger = i_logger;
    }
  }
}
