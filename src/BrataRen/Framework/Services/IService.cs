namespace BrataRen.Framework.Services
{
  /// <summary>
  /// Life-cycle of a service: ServiceLocator.LoadServices calls Awake on every service, then Start.
  /// </summary>
  public interface IService
  {
    void Awake();
    void Start();
    void Destroy();
  }

  public interface IProvider
  {
  }

  /// <summary>
  /// An optional provider handed over after the services are loaded.
  /// </summary>
  public interface IHasOPDependency<T>
  {
    void RegisterProvider(T provider);
  }

  public interface IListenable<T>
  {
  }
}
