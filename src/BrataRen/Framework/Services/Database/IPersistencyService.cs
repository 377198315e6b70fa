using BrataRen.Framework.Core;
using BrataRen.Framework.Core.Service;
using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.Database
{
  // [INTERNAL DOC]
  // Provides persistency layer using IDBMap interface.
  //
  // Generally you should store your data in a Startup.PERSIST__ area:
  // 
  //  public static class MyAreaStartupProperties : Startup.IPERSIST {
  //    public const string CLASS_NAME = "example";
  //    public const bool PERSIST_DEFAULT = true;
  //    public const int PERSIST_PRIORITY = 60000;
  //  }
  //
  // so you can retrieve and set data using the LocalDatabaseLoader class:
  //
  //  ExamplePersistentData.IExamplePersistentData data = LocalDatabaseLoader.Load( ExamplePersistentData.CreateInstance, gameMapAreaStartup );
  //
  //  data[System.DateTime.Today] = string.Format("{0} and free!", name);
  //
  // the area that must be loaded like 
  //
  //  PersistencyManager.LoadArea( LocalDatabaseLoader.GetAreaKey(MyAreaStartupProperties.CLASS_NAME), MyAreaStartupProperties.PERSIST_DEFAULT, MyAreaStartupProperties.PERSIST_PRIORITY);
  //
  // NOTE: data doesn't persist if flush is not used in GetDatabase method calls
  #region IPersistencyService

  public interface IPersistencyService : IService, IListenable<object>
  {
    /// <summary>
    /// With flush left false, a value is held until PersistData commits it to disk.
    /// </summary>
    void SetFloat(object key, float valueToSet, bool flush = false);
    void SetLong(object key, long valueToSet, bool flush = false);
    void SetInt(object key, int valueToSet, bool flush = false);
    void SetString(object key, string valueToSet, bool flush = false);
    void SetBool(object key, bool valueToSet, bool flush = false);

    /// <summary>
    /// Removes all database keys.
    /// </summary>
    void DeleteAll();
   
    /// <summary>
    /// Removes the specified key.
    /// </summary>
    /// <param name="key">Key.</param>
    void Remove(object key);

    /// <summary>
    /// Gets the keys.
    /// </summary>
    /// <returns>
    /// The keys.
    /// </returns>
    object[] GetKeys();

    /// <summary>
    /// Commits all updates to disk.
    /// </summary>
    void PersistData();

    #region Data Layer Caller Method
    bool HasKey(object key);
    /// <summary>
    /// Each getter returns def when the key is absent.
    /// </summary>
    float GetFloat(object key, float def);
    long GetLong(object key, long def);
    int GetInt(object key, int def);
    string GetString(object key, string def);
    bool GetBool(object key, bool def);
    #endregion Data Layer Caller Method
  }

  #endregion IPersistencyService

  #region Persistency Data Structures
  /// <summary>
  /// Definition for conctract of read only data store that can be touched by this service.
  /// Data Store is an extra layer that provides compatibility between
  /// Data Layer Map and available Data Structure.
  /// </summary>
  public interface IRDataStore
  {
    /// <summary>
    /// defaultValue is returned when the key is missing.
    /// </summary>
    object this[object key, object defaultValue] { get; }

    #region Data Layer Caller Method
    bool HasKey(object key);
    float GetFloat(object key, float def);
    long GetLong(object key, long def);
    int GetInt(object key, int def);
    string GetString(object key, string def);
    bool GetBool(object key, bool def);
    #endregion Data Layer Caller Method
  }

  public interface IWDataStore
  {
    /// <summary>
    /// This indexer is write-only; reads go through IRDataStore.
    /// </summary>
    object this[object key] { set; }

    void SetFloat(object key, float valueToSet, bool flush = false);
    void SetLong(object key, long valueToSet, bool flush = false);
    void SetInt(object key, int valueToSet, bool flush = false);
    void SetString(object key, string valueToSet, bool flush = false);
    void SetBool(object key, bool valueToSet, bool flush = false);
    /// <summary>
    /// Remove and DeleteAll follow the same persistence rules as the setters.
    /// </summary>
    void Remove(object key);
    void DeleteAll();
    
    object[] GetKeys();
    
    void PersistData();
  }
  #endregion Persistency Data Structures
}
