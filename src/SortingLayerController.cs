/*
 * Each frame, unless isSort is set, keeps the target's MeshRenderer sorting order equal to this
 * orderId plus the parent controller's orderId.
 */
using UnityEngine;

public class SortingLayerController : MonoBehaviour
{
    [SerializeField]
    public GameObject target;
    public GameObject parent;
    public int orderId = 0;
    public bool isSort = false;
    private MeshRenderer render;
    // Use this for initialization
    void Start()
    {
        render = target.transform.GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isSort)
        {
            int parentOrderId = parent.transform.GetComponent<SortingLayerController>().orderId;
            // For example, orderId 2 under a parent with 5 gives order 7; it is written only when
            // it differs.
            if (render && render.sortingOrder != (orderId + parentOrderId))
            {
                render.sortingOrder = orderId + parentOrderId;
            }
        }
    }
}
