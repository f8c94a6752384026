/*
 * Change makes the object its parent's last child; Reset restores the sibling index recorded at
 * Awake.
 */
using UnityEngine;

public class ChangeOrderWithChild : MonoBehaviour, ChangeOrderInterface
{
	private int m_OrigSiblingIndex = -1;
	
	void Awake()
	{
		m_OrigSiblingIndex = transform.GetSiblingIndex();
	}
	
	public void Change() 
	{
		transform.SetAsLastSibling();
	}
	
	public void Reset() 
	{
		transform.SetSiblingIndex(m_OrigSiblingIndex);
	}
}
