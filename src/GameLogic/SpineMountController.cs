using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// Objects mounted on a Spine object (effects, detectors); they go with it.
    /// </summary>
    public class SpineMountController : MonoBehaviour
    {
        public List<GameObject> mountObjects = new List<GameObject>();

        public IEnumerable<GameObject> GetMountObjects()
        {
            return mountObjects;
        }

        public void DestoryDynamicObjects()
        {
            foreach (GameObject go in mountObjects)
            {
                if (go != null)
                {
                    Destroy(go);
                }
            }
            mountObjects.Clear();
        }
    }
}
