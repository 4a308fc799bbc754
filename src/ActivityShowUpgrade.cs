/*
 * Builds the level reward list for activity 1003 and refreshes it each time the panel is enabled.
 * Awake splits the activity content on '|', instantiates one prefab per entry under the grid and
 * keeps each UpgradeInfoItem. OnEnable runs after Awake and hands each item its entry string and
 * whether it was claimed. Claims come from the user record's itemsGot, a comma list of 1-based
 * entry positions; each item compares its own threshold against the character level.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityShowUpgrade : MonoBehaviour {

    public GameObject upgradePrefab;
    private GameObject upgradeGrid;
    private int allItem;
    List<string> myStrList=new List<string>();

    List<UpgradeInfoItem> myItemList=new List<UpgradeInfoItem>();
    // Use this for initialization
    private void Awake()
    {
        
        upgradeGrid = transform.Find("UpgradeScrollView/UpgradeGrid").gameObject;
        ReadInfo();

    }
    public void OnEnable()
    {
        ActivityUpgradeUpdate();    
    }



    private void ReadInfo()
    {
        

        ActivityInfo _act = ActivityInfoManager.Instance.GetActivityInfo(1003);
        if (_act != null)
        {
            string str = _act.content;
            string[] strs = str.Split('|');
            
            // Stays 0 when the activity info is missing, so the grid is left empty.
            allItem = strs.Length;

            foreach (string item in strs)
            {
                myStrList.Add(item);
            }

        }


        for (int i = 0; i < allItem; i++)
        {
            GameObject item = Object.Instantiate(upgradePrefab);
            upgradeGrid.GetComponent<UIGrid>().AddChild(item.transform);

            // Reparenting keeps world scale, so the local scale is reset to 1 after the grid adds
            // the child.
            item.transform.parent = upgradeGrid.transform;
            item.transform.localScale = new Vector3(1, 1, 1);

            if (item.GetComponent<UpgradeInfoItem>() != null)
            {
                myItemList.Add(item.GetComponent<UpgradeInfoItem>());
            }


        }

    }
    /// <summary>
    /// Entry i is marked claimed when i + 1 is listed in itemsGot; for example, "2,4" marks the
    /// second and fourth items. A value with no comma is parsed as a single position, and with no
    /// user record every item is unclaimed.
    /// </summary>
    private void ActivityUpgradeUpdate()
    {
        Debug.Log("--------------------------------ActivityUpgradeUpdate()-------------------------");
        ActivityUserInfo _info;
        ActivityInfoManager.Instance.activityUserInfoDict.TryGetValue(1003, out _info);
        for (int i = 0; i < myItemList.Count; i++)
        {

            if (_info == null)
            {
              myItemList[i].UpgradeInfoItemInit(myStrList[i],false);
                        
            }
            else
            {
                if(_info.itemsGot.Contains(","))
                {
                    bool isHave = false;
                string[] allNum = _info.itemsGot.Split(',');
                for(int j=0;j<allNum.Length;j++)
                {
                    int itemUpgradeNum = int.Parse(allNum[j]);
                    if (i + 1 == itemUpgradeNum)
                    {
                        myItemList[i].UpgradeInfoItemInit(myStrList[i],true);
                        isHave = true;
                        break;
                        
                    }

                }
                 if(!isHave)
                 {
                     myItemList[i].UpgradeInfoItemInit(myStrList[i],false);

                 }

                }
                else
                {
                    int itemUpgradeNum = int.Parse(_info.itemsGot);
                    if (i + 1 == itemUpgradeNum)
                    {
                        myItemList[i].UpgradeInfoItemInit(myStrList[i], true);

                    }
                    else
                    {
                        myItemList[i].UpgradeInfoItemInit(myStrList[i], false);

                    }
                }
                

            }
        }
       
        ActivityPopup.Instance.ActivityTimeShow(1003);

    }

}
