/*
 * Keeps a reusable set of GameObject instances and a set of named Hashtables. New instances come
 * either from Resources.Load of a path or by cloning a source object, as IsUseGameObject selects,
 * and each is wrapped in an entry that marks whether it is handed out. Getters reuse the first
 * free entry (optionally matching a name) and only create a new one when none is free; release
 * finds the entry by reference and frees it. Callers set a prefab path or source object before
 * getting objects, and GetGivenFreeObjectId reports the entry from the latest get.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameObjectPool 
{
    /// <summary>
    /// Pool entry: the instance, the name it was created under (empty for objects made by
    /// GetFreeObject) and whether it is currently handed out.
    /// </summary>
    public class ObjectWithFlag
    {
        public GameObject obj;
        public string  name;
        public bool isUsing;
        
        
        public ObjectWithFlag()
        {
            obj = null;
            name = string.Empty;
            isUsing = false;
        }
    }

    /// <summary>
    /// Entries in creation order; an entry's position here is the id GetGivenFreeObjectId returns,
    /// and entries are only removed by ClearPool.
    /// </summary>
    ArrayList gameObjectArray;
    Hashtable tablesInMemery;
    /// <summary>
    /// Name to resource path, written by preloading so named creation can load a different prefab
    /// per name.
    /// </summary>
    Hashtable prefabPathsByName = new Hashtable();

    public const int DEFAULT_CREATE_OBJS_BEFORE_GAME_START_COUNTS = 4; 

    string prefabPath = string.Empty;
    GameObject sourceGameObject;

    /// <summary>
    /// False loads prefabPath from Resources; true clones sourceGameObject.
    /// </summary>
    bool isUseGameObject = false;

    /// <summary>
    /// Entry most recently handed out or created, read by GetGivenFreeObjectId.
    /// </summary>
    ObjectWithFlag givenObjectWithFlag;

    static GameObjectPool instance = null;
    public GameObjectPool()
    { 
        gameObjectArray = new ArrayList();
        tablesInMemery = new Hashtable();

    }

    /// <summary>
    /// Created on first read; later reads return the same pool.
    /// </summary>
    public static GameObjectPool Instance
    {
        get {
                if (instance == null)
                {
                    instance = new GameObjectPool();
                }
                return instance;

              }
    }
    public bool IsUseGameObject
    {
        get { return isUseGameObject; }
        set { isUseGameObject = value; }
    }

    /// <summary>
    /// Names are ignored here, so a free entry preloaded under any name can be returned.
    /// </summary>
    public GameObject GetFreeObject()
    {
        Debug.Log("Get Free Object here");
        foreach (var temp in gameObjectArray)
        {
            ObjectWithFlag obj = temp as ObjectWithFlag;
            if (obj == null) continue;
    
            if (!obj.isUsing)
            {
                givenObjectWithFlag = obj;
                obj.isUsing = true;
                return obj.obj;
            }  
        }
       return AddAFreeObject();
    }
    
    /// <summary>
    /// Loads the resource again on every call; on a failed load or missing source it returns null
    /// and adds no entry.
    /// </summary>
    GameObject AddAFreeObject()
    {
        ObjectWithFlag newObj = new ObjectWithFlag();
        
       Debug.Log(" AddAFreeObject has been called! ");
        if (!isUseGameObject )
        {
            GameObject obj = Resources.Load(prefabPath) as GameObject;
            if (obj == null)
            {
                Debug.LogError("Resources.Load in source pool is null!");
                return null;
            }
            newObj.obj = MonoBehaviour.Instantiate(obj);
            newObj.obj.isStatic = true;
        }
        else
        {
            if (sourceGameObject == null)
            {
                Debug.LogError("sourceGameObject in source pool is null!");
                return null;
            }
            newObj.obj = MonoBehaviour.Instantiate(sourceGameObject);
            newObj.obj.isStatic = true;
            Debug.Log(" create gameobj by sourceGameObject! ");
        }
        
        newObj.isUsing = true;
        gameObjectArray.Add(newObj);
        givenObjectWithFlag = newObj;
        return newObj.obj;
    }

    /// <summary>
    /// Entries from GetFreeObject carry an empty name, so only an empty name matches them.
    /// </summary>
    public GameObject GetFreeObjectWithName(string name)
    {
        foreach (var temp in gameObjectArray)
        {
            ObjectWithFlag obj = temp as ObjectWithFlag;
            if (obj == null) continue;

            if (!obj.isUsing && name ==obj.name)
            {
                givenObjectWithFlag = obj;
                obj.isUsing = true;
                return obj.obj;
            }
        }
        return  AddAFreeObjectWithName( name);
    }
    /// <summary>
    /// With isPerLoad true the entry is added free, so a later named get hands it out instead of
    /// creating another.
    /// </summary>
    GameObject AddAFreeObjectWithName(string name ,bool isPerLoad = false)
    {
        ObjectWithFlag newObj = new ObjectWithFlag();

        if (!isUseGameObject )
        {
            // After preloading name "Enemy" with path "Prefabs/Enemy", "Enemy" loads that path; a
            // name never preloaded falls back to prefabPath.
            string path = prefabPathsByName.ContainsKey(name) ? prefabPathsByName[name] as string : prefabPath;
            GameObject obj = Resources.Load(path) as GameObject;
            if (obj == null)
            {
                return null;
            }
            newObj.obj = MonoBehaviour.Instantiate(obj);
            newObj.obj.isStatic = true;
        }
        else
        {
            if (sourceGameObject == null)
            {

                return null;
            }
            newObj.obj = MonoBehaviour.Instantiate(sourceGameObject);
            newObj.obj.isStatic = true;
            Debug.Log(" create gameobj by sourceGameObject! ");
        }
        
        if (!isPerLoad)
        {
            newObj.isUsing = true;
        }
        else{
            newObj.isUsing = false;
        }

        newObj.name = name;
        gameObjectArray.Add(newObj);
        givenObjectWithFlag = newObj;
        return newObj.obj;

    }
    /// <summary>
    /// Returns -1 before any get, or after ClearPool, since the remembered entry is no longer in
    /// the list.
    /// </summary>
    public int GetGivenFreeObjectId()
    {
        return gameObjectArray.IndexOf(givenObjectWithFlag);
    }

    public void SetPrefabPath(string path)
    {
        prefabPath = path;
    }
    public void SetSourceGameObject(GameObject obj)
    {
        sourceGameObject = obj;
    }
    /// <summary>
    /// Drops the entries only; the instances are not destroyed, and the remembered given entry is
    /// kept.
    /// </summary>
    public void ClearPool()
    {
        gameObjectArray.Clear();
    }

    /// <summary>
    /// Frees the first in-use entry holding this exact instance; the object is not deactivated, and
    /// an object not in use or not from the pool only logs.
    /// </summary>
    public void RealseTheObject(GameObject obj)
    {
        string temp = string.Empty;
       foreach (var tempObj in gameObjectArray)
       {
            ObjectWithFlag o = tempObj as ObjectWithFlag;

           temp += o.isUsing+",";
       }
        foreach (var tempObj in gameObjectArray)
        {
            ObjectWithFlag tempObject = tempObj as  ObjectWithFlag;
            if (tempObject.obj == obj && tempObject.isUsing)
            {
                tempObject.isUsing = false;
                return;
            }
        }
        Debug.Log("No GameObject has Been Released!");
    }
    /// <summary>
    /// Registering an existing name keeps its current table.
    /// </summary>
    public void RegisterTableByName(string name)
    {
        if (!tablesInMemery.ContainsKey(name))
        {
            tablesInMemery.Add(name, new Hashtable());
        }
    }
    /// <summary>
    /// Returns null, after logging, when the name was never registered.
    /// </summary>
    public Hashtable GetTableByName(string tabelName)
    {
        if (tablesInMemery.ContainsKey(tabelName))
        {
            Hashtable table = tablesInMemery[tabelName] as Hashtable;
            if (table != null)
            {
                return table;
            }
            else
            {
                Debug.Log("can't get a hash table by name in GetTableByName!");
                
            }
        }
        else
        {
            Debug.Log("this name's table has not been registered yet in GetTableByName! ");
        }
        return null;
    }
    public void AddAnElementToATableByNames(string tabelName ,string elementName , object obj)
    {
        if (tablesInMemery.ContainsKey(tabelName))
        {
            Hashtable table = tablesInMemery[tabelName] as Hashtable;
            if (table != null)
            {
                // Hashtable.Add throws ArgumentException if elementName is already in this table.
                table.Add(elementName,obj);
            }
            else{
                Debug.Log("can't get a hash table by name in AddAnElementToATableByName!");
                
            }
        }
        else
        {
            Debug.Log("this name's table has not been registered yet in AddAnElementToATableByName! ");
        }
    }
    public void ClearTablesInMemery()
    {
        tablesInMemery.Clear();
    }
    /// <summary>
    /// Creates number free, inactive instances under one name. Example: path "Fx/Hit" with defaults
    /// gives name "Fx/Hit" and 4 entries. It also sets prefabPath and switches to Resources
    /// loading, which affects later unnamed gets.
    /// </summary>
    public void CreateGameObjectsInMemeryBeforeGameStartByResPath(string path, string name = " ",int number = DEFAULT_CREATE_OBJS_BEFORE_GAME_START_COUNTS)
    {
        if (name == " ")
        {
            name = path;
        }
        prefabPath = path;
        isUseGameObject = false;

        // If any entry already has this name, the whole preload is skipped, so repeating it does
        // not add more.
        foreach (var temp in gameObjectArray)
        {
            ObjectWithFlag obj = temp as ObjectWithFlag;
            if (obj.name == name)
            {
                return;
            }
        }
        // Stored before creation so AddAFreeObjectWithName resolves this name to this path.
        prefabPathsByName[name] = path;
        for (int i =0 ; i < number ; i++)
        {
            GameObject obj = AddAFreeObjectWithName(name,true);
            // Stops at the first failed load, keeping the instances already made.
            if (obj == null)
            {
                return;
            }
            obj.SetActive(false);
        }
    }

    
}
