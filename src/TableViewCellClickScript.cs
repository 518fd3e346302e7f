/*
 * Passes pointer down, up and click events on a table cell to its owners. Each event goes to
 * m_info as a direct call, then by name to m_msgReceiver and all of its children. Either target
 * may be left unset, and if both are set, both are notified, m_info first. The enter, exit and
 * select handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TableViewCellClickScript : MonoBehaviour,  IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
{
	public TableViewExScript m_info;
	public GameObject m_msgReceiver;
	public int m_id;
	public int m_isSelected;
	
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () 
	{
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
	}

	public void OnPointerExit(PointerEventData eventData)
	{
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(m_info)
		{
			m_info.onButtonClick(gameObject);
		}
		
		if(m_msgReceiver)
		{
			// DontRequireReceiver means no error is raised when nothing under m_msgReceiver has an
			// onButtonClick method.
			m_msgReceiver.BroadcastMessage("onButtonClick", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		if(m_info)
		{
			m_info.onButtonUp(gameObject);
		}
		
		if(m_msgReceiver)
		{
			m_msgReceiver.BroadcastMessage("onButtonUp", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if(m_info)
		{
			m_info.onButtonDown(gameObject);
		}
		
		if(m_msgReceiver)
		{
			m_msgReceiver.BroadcastMessage("onButtonDown", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
	}
}
