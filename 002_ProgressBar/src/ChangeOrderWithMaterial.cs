/*
 * Change gives the Graphic components on this object and its children a material loaded from
 * Resources by name in Awake; Reset sets their material back to null, which returns each Graphic
 * to its default material.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeOrderWithMaterial : MonoBehaviour, ChangeOrderInterface
{
	private Material m_Material;

	[SerializeField]
	private string m_OrderMaterial = "UIOrderNear";

	private List<Graphic> m_GraphicList;

	void Awake()
	{
		m_Material =  Resources.Load(m_OrderMaterial) as Material;
		m_GraphicList = new List<Graphic>();
		m_GraphicList.AddRange(transform.GetComponents<Graphic>());
		// The list is built once in Awake, so Graphics added under this object later are not
		// affected by Change or Reset.
		transform.GetComponentsInChildren(true, m_GraphicList);
	}

	public void Change() 
	{
		for (int i = 0, maxG = m_GraphicList.Count; i < maxG; i++)
		{
			m_GraphicList[i].material = m_Material;
		}
	}

	public void Reset() 
	{
		for (int i = 0, maxG = m_GraphicList.Count; i < maxG; i++)
		{
			m_GraphicList[i].material = null;
		}
	}
}
