/*
 * Builds the category list of a map editor and fills a resource button panel for the selected
 * category. relist clears the list, creates five cells under m_content, selects the first,
 * highlights it and loads its resources. Each cell stores its index and group ID in
 * ButtonInfoScript and sends clicks back here. onButtonClick then updates m_curIndex, recolors the
 * cells and reloads m_buttonList. The resources are read for the theme currently set on the
 * MapEditor object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class TableViewExScript : MonoBehaviour
{
	/// <summary>
	/// Holds the cells in creation order. Each cell's m_buttonIndex equals its position in this
	/// list, and reloadButtons relies on that when it looks up m_list[m_curIndex].
	/// </summary>
	public List<GameObject> m_list;
	public GameObject m_content;
	
	public ResManagerScript m_resManager;
	public ButtonListViewScript m_buttonList;
	
	/// <summary>
	/// The 66 is used only if cells are built before Start runs.
	/// </summary>
	float m_cellHeight = 66;
	int m_curIndex;
		
	// Use this for initialization
	void Start () 
	{
		// This is integer division. For example, a 1080-pixel screen gives 77, not 77.14.
		m_cellHeight = Screen.height / 14;
	}
	
	public void relist()
	{
		clearAll();
		
		if(m_list == null)
			m_list = new List<GameObject>();
		
		// The group ID strings are matched in reloadButtons. "common", "groundAndBox" and "image"
		// get special handling, and the others are passed straight through as a resource type.
		addCell(GDataClassScript.Instance.getStr("Common"), "common");
		addCell(GDataClassScript.Instance.getStr("Ground and Box"), "groundAndBox");
		addCell(GDataClassScript.Instance.getStr("Obstacle"), "traverse");
		
		addCell(GDataClassScript.Instance.getStr("Enemy"), "enemy");
		addCell(GDataClassScript.Instance.getStr("Adornment"), "image");
		
		m_curIndex = 0;
		updateButtonColor();
		reloadButtons();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void clearAll()
	{
		if(m_list == null)
			m_list = new List<GameObject>();
		m_list.Clear();
		
		// GetComponentsInChildren also returns m_content itself, which is why it is skipped below.
		// Only its children are destroyed.
		RectTransform[] tmpRects = m_content.GetComponentsInChildren<RectTransform>();
		foreach(RectTransform tmpRecct in tmpRects)
		{
			GameObject tmpGameobject = tmpRecct.gameObject;
			if(tmpGameobject)
			{
				if(tmpGameobject != m_content)
					Destroy(tmpGameobject);
			}
		}
	}
	
	void updateButtonColor()
	{
		// Buttons are searched for under this object, not only under m_content.
		ButtonInfoScript[] tmpButtons = gameObject.GetComponentsInChildren<ButtonInfoScript>();
		foreach(ButtonInfoScript tmpButton in tmpButtons)
		{
			GameObject tmpGameobject = tmpButton.gameObject;
			if(tmpGameobject)
			{
				if(tmpGameobject != gameObject)
				{
					if(m_curIndex == tmpButton.m_buttonIndex)
						tmpGameobject.GetComponent<Image>().color = new Color(0.39215687f, 0.39215687f, 0.39215687f, 0.5f);
					else
						tmpGameobject.GetComponent<Image>().color = new Color(0.26666668f, 0.26666668f, 0.26666668f, 0);
				}
			}
		}
	}
	
	public void onButtonDown(GameObject c_obj)
	{
	}
	
	/// <summary>
	/// This overload reads the button from the event system's selected object. It loads resources
	/// with getResInTheme, not through reloadButtons. Clicks from the cells call the GameObject
	/// overloads instead.
	/// </summary>
	public void onButtonDown(BaseEventData arg0)
	{
		GameObject tmpObj = arg0.selectedObject;
		ButtonInfoScript tmpInfo = tmpObj.GetComponent<ButtonInfoScript>();
		
		m_buttonList.m_list = m_resManager.getResInTheme(tmpInfo.m_buttonID);
		m_buttonList.updateButtons();
		
		m_curIndex = tmpInfo.m_buttonIndex;
		updateButtonColor();
	}

	public void onButtonUp(GameObject c_obj)
	{
	}
	
	/// <summary>
	/// This is the path that cell clicks take. It selects the clicked cell, highlights it and
	/// rebuilds the resource panel.
	/// </summary>
	public void onButtonClick(GameObject c_obj)
	{
		GameObject tmpObj = c_obj;
		ButtonInfoScript tmpInfo = tmpObj.GetComponent<ButtonInfoScript>();
		
		m_curIndex = tmpInfo.m_buttonIndex;
		updateButtonColor();
		reloadButtons();
	}
	
	void reloadButtons()
	{
		// The resource manager is looked up on the MapEditor object when it is not assigned.
		if(m_resManager == null)
		{
			m_resManager = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
		}
		
		String tmpTheme = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_mapTheme;
		
		// An index outside the list leaves the resource panel unchanged.
		if(m_curIndex >= 0 && m_curIndex < m_list.Count)
		{
			GameObject tmpObj = m_list[m_curIndex];
			ButtonInfoScript tmpInfo = tmpObj.GetComponent<ButtonInfoScript>();
			if(tmpInfo)
			{
				if(tmpInfo.m_buttonID == "common")
				{
					// Every branch clears the panel's list first, so the new category replaces the
					// old contents instead of adding to them.
					m_buttonList.m_list.Clear();
					
					List<GameObject> tmpList = m_resManager.getResByType(tmpTheme, "player");
					foreach(GameObject tmpGameobject in tmpList)
					{
						m_buttonList.m_list.Add(tmpGameobject);
					}
					
					// Player resources come first. Then one made object is appended for each of
					// these nine codes, in this order.
					m_buttonList.addRes(m_resManager.makeObjectAndSetGroup(m_resManager.getIndexByTheme(tmpTheme, "g", String.Empty)));
					m_buttonList.addRes(m_resManager.makeObjectAndSetGroup(m_resManager.getIndexByTheme(tmpTheme, "bs", String.Empty)));
					m_buttonList.addRes(m_resManager.makeObjectAndSetGroup(m_resManager.getIndexByTheme(tmpTheme, "b", String.Empty)));
					m_buttonList.addRes(m_resManager.makeObjectAndSetGroup(m_resManager.getIndexByTheme(tmpTheme, "o", String.Empty)));
					m_buttonList.addRes(m_resManager.makeObjectAndSetGroup(m_resManager.getIndexByTheme(tmpTheme, "gr", String.Empty)));
					
					m_buttonList.addRes(m_resManager.makeObjectAndSetGroup(m_resManager.getIndexByTheme(tmpTheme, "c", String.Empty)));
					m_buttonList.addRes(m_resManager.makeObjectAndSetGroup(m_resManager.getIndexByTheme(tmpTheme, "e", String.Empty)));
					m_buttonList.addRes(m_resManager.makeObjectAndSetGroup(m_resManager.getIndexByTheme(tmpTheme, "rs", String.Empty)));
					m_buttonList.addRes(m_resManager.makeObjectAndSetGroup(m_resManager.getIndexByTheme(tmpTheme, "rbox", String.Empty)));
					
					m_buttonList.updateButtons();
				}
				else if(tmpInfo.m_buttonID == "groundAndBox")
				{
					m_buttonList.m_list.Clear();
					List<GameObject> tmpList = m_resManager.getResByType(tmpTheme, "ground");
					foreach(GameObject tmpGameobject in tmpList)
					{
						m_buttonList.m_list.Add(tmpGameobject);
					}
					
					tmpList = m_resManager.getResByType(tmpTheme, "owground");
					foreach(GameObject tmpGameobject in tmpList)
					{
						m_buttonList.m_list.Add(tmpGameobject);
					}
					
					tmpList = m_resManager.getResByType(tmpTheme, "bground");
					foreach(GameObject tmpGameobject in tmpList)
					{
						m_buttonList.m_list.Add(tmpGameobject);
					}
					
					tmpList = m_resManager.getResByType(tmpTheme, "box");
					foreach(GameObject tmpGameobject in tmpList)
					{
						m_buttonList.m_list.Add(tmpGameobject);
					}
					
					// Reward resources are added here only when the game mode is 2, and under
					// "image" only when it is 1. In any other mode they appear in neither
					// category.
					if(GDataClassScript.Instance.m_gameMode == 2)
					{
						tmpList = m_resManager.getResByType(tmpTheme, "reward");
						foreach(GameObject tmpGameobject in tmpList)
						{
							m_buttonList.m_list.Add(tmpGameobject);
						}
					}
					
					m_buttonList.updateButtons();
				}
				else if(tmpInfo.m_buttonID == "image")
				{
					m_buttonList.m_list.Clear();
					
					List<GameObject> tmpList = m_resManager.getResByType(tmpTheme, "light");
					foreach(GameObject tmpGameobject in tmpList)
					{
						m_buttonList.m_list.Add(tmpGameobject);
					}
					
					tmpList = m_resManager.getResByType(tmpTheme, "image");
					foreach(GameObject tmpGameobject in tmpList)
					{
						m_buttonList.m_list.Add(tmpGameobject);
					}
					
					tmpList = m_resManager.getResByType(tmpTheme, "effect");
					foreach(GameObject tmpGameobject in tmpList)
					{
						m_buttonList.m_list.Add(tmpGameobject);
					}
					
					tmpList = m_resManager.getResByType(tmpTheme, "grass");
					foreach(GameObject tmpGameobject in tmpList)
					{
						m_buttonList.m_list.Add(tmpGameobject);
					}
					
					if(GDataClassScript.Instance.m_gameMode == 1)
					{
						tmpList = m_resManager.getResByType(tmpTheme, "reward");
						foreach(GameObject tmpGameobject in tmpList)
						{
							m_buttonList.m_list.Add(tmpGameobject);
						}
					}
					
					m_buttonList.updateButtons();
				}
				else
				{
					m_buttonList.m_list.Clear();
					
					// For the remaining groups, such as "enemy" or "traverse", the group ID is
					// used directly as the resource type.
					List<GameObject> tmpList = m_resManager.getResByType(tmpTheme, tmpInfo.m_buttonID);
					foreach(GameObject tmpGameobject in tmpList)
					{
						m_buttonList.m_list.Add(tmpGameobject);
					}
					
					m_buttonList.updateButtons();
				}
			}
		}
	}
	
	void addCell(String str, String c_group)
	{
		// The cell prefab is loaded by name from a Resources folder.
		GameObject tmpGameObject = (GameObject)Resources.Load("TableViewCell");
		tmpGameObject = Instantiate(tmpGameObject);
		tmpGameObject.transform.parent = m_content.transform;
		
		GDataClassScript.Instance.handleUI(tmpGameObject);
		
		RectTransform rect = tmpGameObject.GetComponent<RectTransform>();
		// Cells stack downward. For example, with a height of 77 the third cell (Count 2) is
		// placed at y = -154.
		rect.anchoredPosition = new Vector3(0, -m_list.Count * m_cellHeight, 0);
		rect.sizeDelta = new Vector2(Screen.width / 5, m_cellHeight);
		tmpGameObject.GetComponentInChildren<Text>().fontSize = (int)(m_cellHeight * 0.5f);
		tmpGameObject.GetComponentInChildren<Text>().text = str;
		
		// The content is resized to hold Count + 1 cells before the add, so it already fits the
		// new cell and the scroll area covers the whole list.
		m_content.GetComponent<RectTransform>().sizeDelta = new Vector2(m_content.GetComponent<RectTransform>().sizeDelta.x, m_cellHeight * (m_list.Count + 1));
		tmpGameObject.GetComponent<ButtonInfoScript>().m_buttonIndex = m_list.Count;
		tmpGameObject.GetComponent<ButtonInfoScript>().m_buttonID = c_group;
		tmpGameObject.GetComponent<TableViewCellClickScript>().m_info = this;
		// This add must come last, because the position, size and index above all use the Count
		// from before it.
		m_list.Add(tmpGameObject);
	}
}
