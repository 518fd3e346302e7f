/*
 * Passes a pointer click to m_info.onButtonDown with this button's GameObject; the other pointer
 * and select handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ResButtonClickScript : MonoBehaviour, 
IPointerClickHandler,
IPointerDownHandler,
IPointerUpHandler,
IPointerEnterHandler,
IPointerExitHandler,
ISelectHandler
{
	//按钮需要挂载的脚本
	public ButtonListViewScript	m_info;//按钮管理器脚本
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void OnPointerEnter(PointerEventData eventData) {
	}
	public void OnPointerExit(PointerEventData eventData) {
	}

	public void OnPointerClick(PointerEventData eventData) {
		//在按钮被点击时调用此方法
		if (m_info) {
			// Clicks are ignored when no manager is assigned.
			m_info.onButtonDown(gameObject);
		}
	}
	public void OnPointerUp(PointerEventData eventData)
	{
	}
	public void OnPointerDown(PointerEventData eventData) {

	}
	public void OnSelect(BaseEventData eventData) {

	}
}
