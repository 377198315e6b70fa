/*
 * Keeps every value in one in-memory dictionary keyed by key.ToString(), loaded from the file in
 * Awake and written whole by PersistData. Setters and removals change the dictionary and write
 * only on a flush argument or while commitAtOnce is set, which a hidden object kept across scenes
 * drives from pause and quit. Getters convert the stored object to the requested type, since
 * values read back from JSON arrive as the serializer's own types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Framework.Services.Database
{
  /// <summary>
  /// Keys and values in a JSON file under Application.persistentDataPath. Changes are held in
  /// memory until PersistData; a flush argument, going to the background or quitting commits
  /// them, and while the app is in the background or quitting every change is committed at once.
  /// </summary>
  public class PersistencyService : IPersistencyService
  {
    private const string FILE_NAME = "persistency.json";

    private Dictionary<string, object> data = new Dictionary<string, object>();
    private string path;
    private bool commitAtOnce;

    public void Awake()
    {
      path = Path.Combine(Application.persistentDataPath, FILE_NAME);
      if (File.Exists(path))
      {
        // The file's contents replace the empty dictionary; JSON numbers come back as long or
        // double, e.g. an int saved as 5 reads back as a long.
        data = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path));
      }
      // Awake must run before any other member, as it sets the path PersistData writes to.
      new GameObject("PersistencyService").AddComponent<LifeCycleListener>().service = this;
    }

    public void Start()
    {
    }

    public void Destroy()
    {
    }

    public void SetFloat(object key, float valueToSet, bool flush = false) { set(key, valueToSet, flush); }
    public void SetLong(object key, long valueToSet, bool flush = false) { set(key, valueToSet, flush); }
    public void SetInt(object key, int valueToSet, bool flush = false) { set(key, valueToSet, flush); }
    public void SetString(object key, string valueToSet, bool flush = false) { set(key, valueToSet, flush); }
    public void SetBool(object key, bool valueToSet, bool flush = false) { set(key, valueToSet, flush); }

    public void DeleteAll()
    {
      data.Clear();
      set(null, null, false);
    }

    public void Remove(object key)
    {
      // Keys match by their string form, so the int 5 and the string "5" name the same entry.
      data.Remove(key.ToString());
      set(null, null, false);
    }

    public object[] GetKeys()
    {
      // A copy of the keys, unaffected by later changes.
      return new List<object>(data.Keys).ToArray();
    }

    public void PersistData()
    {
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      File.WriteAllText(path, JsonConvert.SerializeObject(data));
    }

    public bool HasKey(object key)
    {
      return data.ContainsKey(key.ToString());
    }

    public float GetFloat(object key, float def) { return get(key, def); }
    public long GetLong(object key, long def) { return get(key, def); }
    public int GetInt(object key, int def) { return get(key, def); }
    public string GetString(object key, string def) { return get(key, def); }
    public bool GetBool(object key, bool def) { return get(key, def); }

    private void set(object i_key, object i_value, bool i_flush)
    {
      if (i_key != null)
      {
        data[i_key.ToString()] = i_value;
      }
      if (i_flush || commitAtOnce)
      {
        PersistData();
      }
    }

    private T get<T>(object i_key, T i_def)
    {
      object value;
      // A missing key or a stored null yields the default.
      if (!data.TryGetValue(i_key.ToString(), out value) || value == null)
      {
        return i_def;
      }
      // E.g. a stored long 5 read by GetInt gives 5; a string that does not parse, or a long
      // beyond int range, makes ChangeType throw.
      return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    private class LifeCycleListener : MonoBehaviour
    {
      public PersistencyService service;

      void Awake()
      {
        DontDestroyOnLoad(gameObject);
      }

      void OnApplicationPause(bool i_paused)
      {
        // On resume the flag returns to false, so changes are held in memory again.
        service.commitAtOnce = i_paused;
        if (i_paused)
        {
          service.PersistData();
        }
      }

      void OnApplicationQuit()
      {
        // Stays set, so writes during shutdown are committed at once.
        service.commitAtOnce = true;
        service.PersistData();
      }
    }
  }
}
