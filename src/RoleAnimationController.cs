/*
 * Shows one animated role model at a time in place of a sprite. As a Singleton, it loads each
 * role's show prefab on first use and caches the instance by role id. Switching roles hides the
 * previous model and re-enables the sprite it covered. Reset forgets the current role and empties
 * the cache without destroying the cached objects.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenleRex;
public class RoleAnimationController : Singleton<RoleAnimationController> {

    private const string RolePrefabsPath = "Prefabs/RoleShowPrefabs/";

    private Dictionary<int, string> _roleAniPrefabsNames;
    private Dictionary<int, GameObject> _roleAniGameObjects; 
    
    protected override void OnCreate()
    {
        _roleAniPrefabsNames = new Dictionary<int, string>();
        _roleAniPrefabsNames.Add(1001, "bodi_show");
        _roleAniPrefabsNames.Add(2002, "angeshi_show");
        _roleAniPrefabsNames.Add(3003, "chuizi_show");
        _roleAniPrefabsNames.Add(4004, "lihua_show");

        _roleAniGameObjects = new Dictionary<int, GameObject>();
    }

    /// <summary>
    /// 0 means no model is shown, so the next SetCurRoleWithId has nothing to hide.
    /// </summary>
    private int _curRoleId;

    public void SetCurRoleWithId(int id,Transform pTransform)
    {
        if (_curRoleId == 0)
        {
            SetRoleActive(id, pTransform);
            _curRoleId = id;
            return;
        }
        
        SetRoleInactive(_curRoleId);
        SetRoleActive(id, pTransform);
        _curRoleId = id;
    }

    private void SetRoleActive(int id,Transform pTransform)
    {
        UISprite _sprite = pTransform.GetComponent<UISprite>();
        _sprite.enabled = false;

        // A cached model is reactivated under the parent it was first created under; in that case
        // pTransform only supplies the sprite to hide.
        if (_roleAniGameObjects.ContainsKey(id))
        {
            _roleAniGameObjects[id].SetActive(true);
        }
        else
        {
            // id has to be one of the four mapped ids, or the name lookup throws.
            GameObject go = Resources.Load<GameObject>(RolePrefabsPath + _roleAniPrefabsNames[id]);
            go = Object.Instantiate<GameObject>(go, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(pTransform);
            _roleAniGameObjects.Add(id, go);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
    }

    private void SetRoleInactive(int id)
    {
        GameObject go = _roleAniGameObjects[id];
        // The sprite re-enabled is the one on the model's parent, the transform the model was
        // created under.
        UISprite _sprite = go.transform.parent.GetComponent<UISprite>();
        _sprite.enabled = true;
        _roleAniGameObjects[id].SetActive(false);
    }

    public void Reset()
    {
        _curRoleId = 0;
        _roleAniGameObjects.Clear();
    }
}
