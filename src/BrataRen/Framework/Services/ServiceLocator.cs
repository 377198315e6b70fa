using System;
using System.Collections.Generic;
using System.Reflection;

namespace BrataRen.Framework.Services
{
  /// <summary>
  /// Holds every service by the type it was registered under, the framework's and the game's.
  /// </summary>
  public class ServiceLocator
  {
    private static ServiceLocator instance;
    public static ServiceLocator Instance { get { return instance ?? (instance = new ServiceLocator()); } }

    private readonly Dictionary<Type, IService> services = new Dictionary<Type, IService>();

    /// <summary>
    /// Registers all, fills their [ServiceDependency] fields, then calls Awake on each in order and
    /// Start on each.
    /// </summary>
    public void LoadServices(Dictionary<Type, IService> i_services)
    {
      foreach (KeyValuePair<Type, IService> pair in i_services)
      {
        services[pair.Key] = pair.Value;
      }
      foreach (IService service in i_services.Values)
      {
        for (Type type = service.GetType(); type != null; type = type.BaseType)
        {
          foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          {
            ServiceDependencyAttribute dependency = field.GetCustomAttribute<ServiceDependencyAttribute>();
            if (dependency != null)
            {
              field.SetValue(service, find(dependency.serviceType));
            }
          }
        }
      }
      foreach (IService service in i_services.Values)
      {
        service.Awake();
      }
      foreach (IService service in i_services.Values)
      {
        service.Start();
      }
    }

    /// <summary>
    /// The service registered under T, else the first one registered under a type assignable to T;
    /// null if none.
    /// </summary>
    public T GetService<T>() where T : class
    {
      return find(typeof(T)) as T;
    }

    private IService find(Type i_type)
    {
      IService service;
      if (services.TryGetValue(i_type, out service))
      {
        return service;
      }
      foreach (KeyValuePair<Type, IService> pair in services)
      {
        if (i_type.IsAssignableFrom(pair.Key))
        {
          return pair.Value;
        }
      }
      return null;
    }
  }
}
