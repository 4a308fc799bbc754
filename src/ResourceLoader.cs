/*
 * Loads prefabs from Resources once per path and hands out instances of them. By default, a path
 * maps to one shared instance, which is recreated after Unity destroys it. With ignoreDup, each
 * call makes a fresh instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceLoader {

    /// <summary>
    /// _memoryBuffers caches loaded prefabs by path. _instantiatedObjects holds the shared
    /// instance for each path, made again once it has been destroyed.
    /// </summary>
    private static Dictionary<string, GameObject> _memoryBuffers = new Dictionary<string, GameObject>();
    private static Dictionary<string, GameObject> _instantiatedObjects = new Dictionary<string, GameObject>();

    public static GameObject GetWithPath(string path, bool ignoreDup = false)
    {
        GameObject g;
        if(ignoreDup)
        {
            g = Instantiate(path);
        }
        else if(_instantiatedObjects.ContainsKey(path) && _instantiatedObjects[path] != null)
        {
            g = _instantiatedObjects[path];
        }
        else
        {
            g = Instantiate(path);
            _instantiatedObjects[path] = g;
        }

        return g;
    }

    private static GameObject Instantiate(string path)
    {
        GameObject g;

        if (_memoryBuffers.ContainsKey(path))
        {
            // A cached prefab is instantiated at the origin with no rotation.
            g = GameObject.Instantiate(_memoryBuffers[path], Vector3.zero, Quaternion.identity);
            return g;
        }
        else
        {
            g = Resources.Load<GameObject>(path);
            _memoryBuffers.Add(path, g);
            g = GameObject.Instantiate(g, Vector3.zero, Quaternion.identity);
            // On the first load of a path, the new object is also stored as that path's shared
            // instance, even when it was requested with ignoreDup.
            _instantiatedObjects.Add(path, g);
            return g;
        }
    }
}
