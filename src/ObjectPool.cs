/*
 * Keeps a list of prefab copies for each name, made from Resources, and hands out any copy that is
 * inactive. Init must set the parent before RegisterObject, since every copy is instantiated under
 * it. GetObject finds or makes a free copy, and ReturnObject resets and deactivates it so a later
 * GetObject can reuse it.
 */
using System.Collections.Generic;
using BrataRen.PaintTower;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of prefabs under one parent; an inactive copy is free to hand out.
/// </summary>
public class ObjectPool
{
    private static ObjectPool instance;

    private Transform parent;
    private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    private readonly Dictionary<string, List<GameObject>> objects = new Dictionary<string, List<GameObject>>();

    public static ObjectPool GetInstance()
    {
        if (instance == null)
            instance = new ObjectPool();
        return instance;
    }

    public void Init(Transform parent)
    {
        this.parent = parent;
    }

    public void RegisterObject(string path, string name, int count)
    {
        prefabs[name] = Resources.Load<GameObject>(path);
        objects[name] = new List<GameObject>();
        for (int i = 0; i < count; i++)
            objects[name].Add(Create(name));
    }

    /// <summary>
    /// Hands out an inactive copy; the caller activates it. A new copy is made when none is free.
    /// </summary>
    public GameObject GetObject(string name)
    {
        // Throws KeyNotFoundException for a name that was never registered.
        List<GameObject> list = objects[name];
        // Unity's == treats destroyed objects as null, so copies destroyed elsewhere are dropped
        // before the search.
        list.RemoveAll(go => go == null);
        GameObject obj = list.Find(go => !go.activeSelf);
        if (obj == null)
        {
            obj = Create(name);
            list.Add(obj);
        }
        return obj;
    }

    public void ReturnObject(GameObject obj)
    {
        if (obj.GetComponent<PieceController>() != null) obj.GetComponent<PieceController>().ResetObjectValues();
        if (obj.GetComponent<TileController>() != null) obj.GetComponent<TileController>().ResetObjectValues();
        if (obj.GetComponent<LineController>() != null) obj.GetComponent<LineController>().ResetObjectValues();
        if (obj.GetComponent<EmptyLineController>() != null) obj.GetComponent<EmptyLineController>().ResetObjectValues();
        obj.SetActive(false);
        // The copy stays in its list, because being inactive is what marks it free; false keeps
        // its local position relative to the new parent.
        obj.transform.SetParent(parent, false);
    }

    private GameObject Create(string name)
    {
        GameObject obj = GameObject.Instantiate(prefabs[name], parent);
        // Naming the copy after its key drops the "(Clone)" suffix that Instantiate adds.
        obj.name = name;
        obj.SetActive(false);
        return obj;
    }
}
