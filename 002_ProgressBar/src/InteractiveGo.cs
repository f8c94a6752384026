/*
 * Links a scene object to an interactive table row and tracks a toggle flag. Each OnClick flips
 * the flag, and while it is set, a nonzero close_id on the mID row replaces mID, so GetInteractRow
 * returns the alternate row. IsClickAble combines the current row's click_able flag with every
 * ClickAbleInterface on the same object.
 */
using UnityEngine;

public class InteractiveGo : MonoBehaviour {

    [SerializeField]
    private int mID;    
    private bool mIsClick;
    private ClickAbleInterface[] m_ClickAbleList;

    public void SetMid(int id)
    {
        mID = id;
    }

    public void Del()
    {
        Destroy(this);
    }

    public bool IsClickAble
    {
        get
        {            
            InteractiveRow row = GetInteractRow();
            // Without a row the object counts as clickable. Any component reporting false ends the
            // check with false, and an empty component list leaves the row's value.
            bool isClick = row != null ? Helper.IsTrue(row.click_able) : true;
            for (int i = 0, max = m_ClickAbleList.Length; i < max; ++i)
            {
                isClick = isClick && m_ClickAbleList[i].IsClickAble;
                if (!isClick)
                {
                    return false;
                }
            }
            return isClick;
        }
    }

    private void Awake()
    {
        m_ClickAbleList = transform.GetComponents<ClickAbleInterface>();
    }

    public void OnClick()
    {
        mIsClick = !mIsClick;
    }

    private int GetDataID()
    {
        int id = mID;
        InteractiveRow row = Singleton<InteractiveTableManager>.Instance.GetItem(mID);
        // The close_id always comes from the mID row. Example: mID 3 whose row has close_id 7
        // gives id 7 while clicked and id 3 otherwise.
        if(row != null && row.close_id != 0 && mIsClick)
        {
            id = row.close_id;
        }
        return id;
    }

    public InteractiveRow GetInteractRow()
    {
        int id = GetDataID();
        return Singleton<InteractiveTableManager>.Instance.GetItem(id);
    }
}
