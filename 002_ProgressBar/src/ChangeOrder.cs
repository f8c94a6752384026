using UnityEngine;

public class ChangeOrder : MonoBehaviour 
{
	private const string OrderMaterial = "UIOrderNear";
	public enum ChangeOrderDef
	{
		None,//不做处理
		ChildOrder,//同层级排序
		Material,//材料排序
	}

	public ChangeOrderDef m_ChangeOrderType;

	private int m_OrigSiblingIndex = -1;

	void Awake()
	{
		// Only ChildOrder records its index; other types keep -1.
		if(m_ChangeOrderType == ChangeOrderDef.ChildOrder)
		{
			m_OrigSiblingIndex = transform.GetSiblingIndex();
		}
	}

	public void Change() 
	{
		// A last sibling draws on top of its siblings in Unity UI; only ChildOrder reorders.
		if(m_ChangeOrderType == ChangeOrderDef.ChildOrder)
		{
			transform.SetAsLastSibling();
		}
	}

	public void Reset() 
	{
		if(m_ChangeOrderType == ChangeOrderDef.ChildOrder)
		{
			transform.SetSiblingIndex(m_OrigSiblingIndex);
		}
	}
}
