/*
 * Builds a list of threshold rewards for activity 1004 and refreshes their claimed state each time
 * the panel is enabled. Awake splits the activity content on '|', instantiates one prefab per
 * entry under the grid and collects their RegalInfoItem components. OnEnable runs after Awake and
 * passes each entry string and a claimed flag to the matching item. The claimed flag comes from
 * the user record's itemsGot, a comma list of 1-based entry positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityShowRegal : MonoBehaviour {

    public GameObject regalPrefab;
    private Transform regalGrid;
    private int allItem;
    List<string> myStrList=new List<string>();

    List<RegalInfoItem> myItemList=new List<RegalInfoItem>();
    // Use this for initialization
    private void Awake()
    {
        regalGrid = transform.Find("RegalScrollView/RegalGrid");
        ReadInfo();

    }
    public void OnEnable()
    {
        ActivityRegalUpdate();
    }



    private void ReadInfo()
    {

        ActivityInfo _act = ActivityInfoManager.Instance.GetActivityInfo(1004);
        if (_act != null)
        {
            string str = _act.content;
            string[] strs = str.Split('|');
            
            // Stays 0 when the activity info is missing, so no items are created.
            allItem = strs.Length;

            foreach (string item in strs)
            {
                myStrList.Add(item);
            }

        }


        for (int i = 0; i < allItem; i++)
        {
            GameObject item = Object.Instantiate(regalPrefab);
            // Reparenting keeps world scale, so after the grid adds the child the parent is set
            // and the local scale is reset to 1.
            regalGrid.GetComponent<UIGrid>().AddChild(item.transform);

            item.transform.parent = regalGrid;
            item.transform.localScale = new Vector3(1, 1, 1);
            item.name = regalPrefab.name + (i + 1);

            if (item.GetComponent<RegalInfoItem>() != null)
            {
                myItemList.Add(item.GetComponent<RegalInfoItem>());
            }


        }

    }
    /// <summary>
    /// Entry i counts as claimed when i + 1 appears in itemsGot. For example, itemsGot "1,3" marks
    /// the first and third items claimed. A value without a comma, such as "2", is parsed as a
    /// single position, and with no user record every item is unclaimed.
    /// </summary>
    private void ActivityRegalUpdate()
    {
        ActivityUserInfo _info;
        ActivityInfoManager.Instance.activityUserInfoDict.TryGetValue(1004, out _info);
        for (int i = 0; i < myItemList.Count; i++)
        {

            if (_info == null)
            {
              myItemList[i].RegalInfoItemInit(myStrList[i],false);
                        
            }
            else
            {
                if(_info.itemsGot.Contains(","))
                {
                    bool isHave = false;
                string[] allNum = _info.itemsGot.Split(',');
                for(int j=0;j<allNum.Length;j++)
                {
                    int itemkongRegalNum = int.Parse(allNum[j]);
                    if (i + 1 == itemkongRegalNum)
                    {
                        myItemList[i].RegalInfoItemInit(myStrList[i],true);
                        isHave = true;
                        break;
                        
                    }

                }
                 if(!isHave)
                 {
                     myItemList[i].RegalInfoItemInit(myStrList[i],false);

                 }

                }
                else
                {
                    int itemRegalNum = int.Parse(_info.itemsGot);
                    if (i + 1 == itemRegalNum)
                    {
                        myItemList[i].RegalInfoItemInit(myStrList[i], true);

                    }
                    else
                    {
                        myItemList[i].RegalInfoItemInit(myStrList[i], false);

                    }
                }
                

            }
        }
        ActivityPopup.Instance.ActivityTimeShow(1004);

    }

}
