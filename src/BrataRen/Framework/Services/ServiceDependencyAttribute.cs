using System;

namespace BrataRen.Framework.Services
{
  /// <summary>
  /// Marks a field that ServiceLocator fills with the service registered under serviceType before
  /// Awake.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class ServiceDependencyAttribute : Attribute
  {
    public readonly Type serviceType;

    public ServiceDependencyAttribute(Type i_serviceType)
    {
      serviceType = i_serviceType;
    }
  }
}
