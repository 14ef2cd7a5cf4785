/*
 * Builds a row of tabs from TabItemInfo entries and keeps one chosen. BuildTab instantiates a
 * TabItem prefab per entry, puts a TabSplit prefab between neighbours and wires each item's
 * SelectAction back to SelectTab. It then picks the initial tab. SelectTab applies the choice to
 * all items and reports it through OnTabSelect. Set SelectedTabID before BuildTab to force the
 * initial tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TabHeader : MonoBehaviour
{
    public UnityAction<string> OnTabSelect;
    private string selectedTabID;
    private List<TabItem> tabItems;

    public void BuildTab(List<TabItemInfo> listTabItem)
    {
        if (listTabItem == null || listTabItem.Count == 0)
        {
            return;
        }
        // The header is already built, so later calls are ignored and the tabs cannot be rebuilt
        // from a new list.
        if (tabItems != null)
        {
            return;
        }
        tabItems = new List<TabItem>();

        // The initial choice is a preset SelectedTabID, else the first entry flagged Selected,
        // else the first entry.
        string selected = selectedTabID;
        for (int i = 0; i < listTabItem.Count; i++)
        {
            TabItemInfo info = listTabItem[i];
            GameObject go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefaps/Common/TabItem"));
            // SetParent keeps the world transform, so localScale is reset to 1 afterwards.
            go.transform.SetParent(gameObject.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            TabItem tItem = go.GetComponentInChildren<TabItem>();
            tItem.TabID = info.TabID;
            tItem.TabName.text = info.Text;
            // tItem is declared inside the loop, so each lambda captures its own item.
            tItem.SelectAction = () => { SelectTab(tItem.TabID); };
            if (string.Equals(selected, tItem.TabID))
            {
                tItem.Selected = true;
            }
            else
            {
                tItem.Selected = false;
            }

            // Splits go only between items: three tabs produce two splits.
            if (i < listTabItem.Count - 1)
            {
                go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefaps/Common/TabSplit"));
                go.transform.SetParent(gameObject.transform);
                go.transform.localScale = new Vector3(1, 1, 1);
            }

            tabItems.Add(tItem);
            if (string.IsNullOrEmpty(selected) && info.Selected)
            {
                selected = info.TabID;
            }
        }
        if (string.IsNullOrEmpty(selected))
        {
            selected = listTabItem[0].TabID;
        }
        SelectTab(selected);
    }

    public void SelectTab(string tabID)
    {
        if (tabItems == null)
        {
            return;
        }
        // Highlights the chosen tab and clears the others.
        foreach (var item in tabItems)
        {
            item.Selected = tabID.Equals(item.TabID);
        }

        // selectedTabID is stored only when a listener is attached. Without OnTabSelect, the
        // SelectedTabID getter keeps returning its old value.
        if (OnTabSelect != null)
        {
            selectedTabID = tabID;
            OnTabSelect.Invoke(tabID);
        }
    }

    public string SelectedTabID
    {
        get { return selectedTabID; }
        set { selectedTabID = value; }
    }
}

public class TabItemInfo
{
    public string TabID;
    public string Text;
    public bool Selected;
}
