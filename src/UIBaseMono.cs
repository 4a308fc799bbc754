using System.Collections;
using UnityEngine;

/// <summary>
/// 所有UI窗体.
/// </summary>
public abstract class UIBaseMono : MonoBehaviour
{
    /// <summary>
    /// 缓存物体引用.
    /// </summary>
    private GameObject _cacheGo;

    /// <summary>
    /// The _cache tran.
    /// </summary>
    private Transform _cacheTran;

    /// <summary>
    /// 只有子类实现才知道具体是什么
    /// </summary>
    /// <value>The type of the U.</value>
    protected abstract UIType GetUIType();

    /// <summary>
    /// Gets the cache go.
    /// </summary>
    /// <value>The cache go.</value>
    public GameObject CacheGo
    {
        get
        {
            // Cached lazily so repeated gameObject and transform lookups are avoided.
            if (_cacheGo == null)
            {
                _cacheGo = gameObject;
            }
            return _cacheGo;
        }
    }

    /// <summary>
    /// Gets the cache tran.
    /// </summary>
    /// <value>The cache tran.</value>
    public Transform CacheTran
    {
        get
        {
            if (_cacheTran == null)
            {
                _cacheTran = transform;
            }
            return _cacheTran;
        }
    }

    /// <summary>
    /// 显示.
    /// </summary>
    public virtual void UIShow()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏.
    /// </summary>
    public virtual void UIHide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 一打开ui时就需要设定一些参数
    /// </summary>
    /// <param name="uiParams">Ui parameters.</param>
    public void SetUIWhenOpen(params object[] uiParams)
    {
        // Parameters are ignored; the coroutine delays OnLoadDate by at least one frame so it runs
        // after the window is set up.
        StartCoroutine(AsyncOnLoadDate());
    }

    IEnumerator AsyncOnLoadDate()
    {
        // A zero-second wait still yields until a later frame.
        yield return new WaitForSeconds(0);
        OnLoadDate();
    }

    public virtual void OnLoadDate()
    {
    }

    /// <summary>
    /// 关闭前.
    /// </summary>
    public virtual void OnDestroy()
    {
        //释放
        Destroy(gameObject);
    }
}
