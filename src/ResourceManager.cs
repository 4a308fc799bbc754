using UnityEngine;

/// <summary>
/// 资源管理.
/// </summary>
public class ResourceManager : MonoBehaviour
{

    /// <summary>
    /// 初始化一次.
    /// </summary>
    void Start()
    {

    }


    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {

    }
}
