/*
 * Runs the map editor's resource picker: updateButtons lays out a grid with one button per entry
 * in m_list. onButtonDown handles a click on a resource button. A locked item (owned count below 1
 * and price above 0) opens a buy or not-enough-gems panel and goes no further. A multi-resource
 * item replaces m_list with its variants and redraws the grid. Any other item becomes a background
 * layer or is placed into the map's resource list and menu. m_indexFilter records whether a
 * variant list is open, and that decides which placement path a later click takes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ButtonListViewScript : MonoBehaviour
{
	public List<GameObject> m_list;
	public GameObject m_content;
	public AutoMapShowScript m_map;
	/// <summary>
	/// Empty until a multi-resource button is clicked; then it holds that item's m_resSceneIndex,
	/// which nothing here clears.
	/// </summary>
	private string m_indexFilter = string.Empty;

	public void addRes (GameObject c_obj)
	{
		// Null entries are not added.
		if (c_obj) {
			m_list.Add (c_obj);
		}
	}

	public void onButtonDown (GameObject c_obj)
	{
		GameObject obj = c_obj;
		ButtonInfoScript info = obj.GetComponent <ButtonInfoScript> ();
		// info.m_obj is the resource prefab linked in updateButtons; a button whose object has no
		// DrawableItemScript does nothing.
		DrawableItemScript drawInfo = info.m_obj.GetComponent <DrawableItemScript> ();
		if (drawInfo == null) {
			return;
		}
		
		// Finds "MapEditor" on every click; m_map is filled from it only if unassigned, and it
		// must be set before the multi-resource and placement paths run.
		AutoMapShowScript map = GameObject.Find ("MapEditor").GetComponent <AutoMapShowScript> ();
		
		if (this.m_map == null) {
			this.m_map = map;
		}

		// The same locked test is used in updateButtons to pick the price button prefab, so only
		// buttons showing a price reach this branch.
		if (GDataClassScript.Instance.getItemCount (info.m_obj.GetComponent <DrawableItemScript> ().m_lid, true) < 1
			&& info.m_obj.GetComponent <DrawableItemScript> ().m_price > 0) {
			// Compares price with gems: price 50 with 30 gems opens the information panel, and
			// price 30 with 50 gems opens the buy panel. Either way the method returns without
			// placing the item.
			if (info.m_obj.GetComponent <DrawableItemScript> ().m_price > GDataClassScript.Instance.m_gemsCount) {
				if (map) {
					map.m_ItemShowUI.GetComponent <CommonMenusScript> ().m_obj = info.m_obj;
					map.m_ItemShowUI.GetComponent <CommonMenusScript> ().m_text 
						= GDataClassScript.Instance.getStr ("Your gems are not sufficient to activate this item, take adventures in the scenes of other players to get gems for free");
					map.m_ItemShowUI.GetComponent <CommonMenusScript> ().m_note = GDataClassScript.Instance.getStr (drawInfo.m_note);
					// Without a separate icon the panel shows the object's SpriteRenderer sprite.
					if (info.m_obj.GetComponent <DrawableItemScript> ().m_iconImage == null) {
						map.m_ItemShowUI.GetComponent <CommonMenusScript> ().m_image = info.m_obj.GetComponent <SpriteRenderer> ().sprite;
					} else {
						map.m_ItemShowUI.GetComponent <CommonMenusScript> ().m_image = info.m_obj.GetComponent <DrawableItemScript> ().m_iconImage;
					}
					Camera.main.GetComponent <CameraConMainScript> ().showThisUI (map.m_ItemShowUI, GameObject.Find ("UIEditModeMask"));
				}
			} else {
				if (map) {
					map.m_gameModeBuyUI.GetComponent <CommonMenusScript> ().m_obj = info.m_obj;
					map.m_gameModeBuyUI.GetComponent <CommonMenusScript> ().m_text 
						= GDataClassScript.Instance.getStr ("Activating this item requires ") + info.m_obj.GetComponent <DrawableItemScript> ().m_price.ToString () 
							+ GDataClassScript.Instance.getStr (" gems, and you currently have ") + GDataClassScript.Instance.m_gemsCount.ToString ()
							+ GDataClassScript.Instance.getStr (" gems. Do you want to activate now?");
					map.m_gameModeBuyUI.GetComponent <CommonMenusScript> ().m_note = GDataClassScript.Instance.getStr (drawInfo.m_note);
					if (info.m_obj.GetComponent <DrawableItemScript> ().m_iconImage == null) {
						map.m_gameModeBuyUI.GetComponent <CommonMenusScript> ().m_image = info.m_obj.GetComponent <SpriteRenderer> ().sprite;
					} else {
						map.m_gameModeBuyUI.GetComponent <CommonMenusScript> ().m_image = info.m_obj.GetComponent <DrawableItemScript> ().m_iconImage;
					}
					Camera.main.GetComponent <CameraConMainScript> ().showThisUI (map.m_gameModeBuyUI, GameObject.Find ("UIEditModeMask"));
				}
			}
			return;
		}

		// A non-empty note is shown before the item is used.
		if (drawInfo && drawInfo.m_note != null) {
			if (drawInfo.m_note.Length > 0) {
				GDataClassScript.Instance.showNote (drawInfo.m_note);
			}
		}
		DrawableItemScript curInfo = info.m_obj.GetComponent <DrawableItemScript> ();
		// A multi-resource item loads the variants that ResManagerScript returns for the map theme
		// and its scene index into m_list, logs each one, and redraws the grid.
		if (info.m_obj.GetComponent <DrawableItemScript> ().m_mulRes > 0) {
			this.m_indexFilter = info.m_obj.GetComponent <DrawableItemScript> ().m_resSceneIndex;
            this.m_list = this.m_map.gameObject.GetComponent<ResManagerScript>().getResByIndex(this.m_map.m_mapTheme, this.m_indexFilter);
			for (int i = 0; i < this.m_list.Count; i++) {
				GameObject resObj = this.m_list [i];
				DrawableItemScript resInfo = resObj.GetComponent <DrawableItemScript> ();
				Debug.Log ("lida: " + resInfo.m_lid + " " + resInfo.m_resSceneIndex);
			}
			updateButtons ();
		} else {
			// A non-empty filter means a variant list is open, so the pick replaces resources in
			// place rather than being added.
			if (this.m_indexFilter.Length > 0) {
				// The scene indexes bgA to bgD set background layers 0 to 3, each with its own
				// pair of values passed to autoMakeBackground.
				if (curInfo.m_resSceneIndex == "bgA") {
					this.m_map.m_backgroundARes = curInfo.m_lid;
					this.m_map.autoMakeBackground (0, new Vector2 (0.8f, 0.7f));
				} else if (curInfo.m_resSceneIndex == "bgB") {
					this.m_map.m_backgroundBRes = curInfo.m_lid;
					this.m_map.autoMakeBackground (1, new Vector2 (0.7f, 0.6f));				
				} else if (curInfo.m_resSceneIndex == "bgC") {
					this.m_map.m_backgroundCRes = curInfo.m_lid;
					this.m_map.autoMakeBackground (2, new Vector2 (0.6f, 0.5f));				
				} else if (curInfo.m_resSceneIndex == "bgD") {
					this.m_map.m_backgroundDRes = curInfo.m_lid;
					this.m_map.autoMakeBackground (3, new Vector2 (0.3f, 0.19f));				
				} else {
					// Becomes 1 once any resource list entry is replaced, which later triggers the
					// menu and array refresh.
					int findIndex = 0;
					for (int i = 0; i < this.m_map.m_resList.Count; i++) {
						GameObject item = this.m_map.m_resList [i];
						DrawableItemScript itemInfo = item.GetComponent <DrawableItemScript> ();
						// Every entry with the same non-empty scene index is replaced by the
						// picked prefab. Only the first match is added to the menu and resets the
						// pen size; later matches are passed to m_curResList.Remove.
						if (itemInfo.m_resSceneIndex != string.Empty 
							&& curInfo.m_resSceneIndex != string.Empty
							&& itemInfo.m_resSceneIndex == curInfo.m_resSceneIndex) {
							this.m_map.m_resList [i] = info.m_obj;
							// Scene index "g" also sets the default fill pen.
							if (curInfo.m_resSceneIndex == "g") {
								this.m_map.m_defFillPenLid = curInfo.m_lid;
							}
							if (findIndex == 0) {
								this.m_map.addtoMenu (i, this.m_map.isResAtMenus (i));
								this.m_map.m_penSize = 1;
							} else {
								this.m_map.m_curResList.Remove (i);
							}
							findIndex = 1;
						}
					}
					// With no entry sharing its scene index, the pick is appended with addToRes
					// and added to the menu with -1.
					if (findIndex == 0) {
						int newIndex = this.m_map.addToRes (info.m_obj);
						this.m_map.addtoMenu (newIndex, -1);
						this.m_map.m_penSize = 1;
					}
					// When the "unifiedTheme" preference is "yes", other resources sharing the
					// picked item's colour are swapped in too. For each matching ResManagerScript
					// row, map entries whose scene index equals that row's id get a new object
					// from makeObject.
					string uniStr = PlayerPrefs.GetString ("unifiedTheme");
					if (uniStr != null && uniStr == "yes") {
						ResManagerScript resManager = GameObject.Find ("MapEditor").GetComponent <ResManagerScript> ();
						string rColor = curInfo.m_color;
						// An empty colour skips the theme swap.
						if (rColor.Length > 0) {
							for (int i = 0; i < resManager.m_list.Count; i++) {
								if (resManager.getString (i, "color") == rColor) {
									string lid = resManager.getString (i, "lid");
									string theme = resManager.getString (i, "theme");
									string resBaseID = resManager.getString (i, "id");
									string resMat = resManager.getString (i, "mat");
									for (int j = 0; j < this.m_map.m_resList.Count; j++) {
										GameObject item = this.m_map.m_resList [j];
										DrawableItemScript itemInfo = item.GetComponent <DrawableItemScript> ();
										// This test does not depend on j, so a row with the picked
										// item's own lid replaces nothing.
										if (curInfo.m_lid == lid) {
											continue;
										}
										if (itemInfo.m_lid == lid) {
											continue;
										}
										Debug.Log ("t: " + theme + " " + curInfo.m_resTheme);
										// The row's theme string must contain the map theme in
										// brackets, e.g. "[snow]" for theme "snow".
										if (theme.IndexOf ("[" + map.m_mapTheme + "]") < 0) {
											continue;
										}
										if (itemInfo.m_resSceneIndex != string.Empty 
										    && itemInfo.m_resSceneIndex == resBaseID) {
											this.m_map.m_resList [j] = resManager.makeObject (i);
											findIndex = 1;
										}
									}
								}
							}
						}
					}

					// Rebuilds the menu and the map's arrays only after a replacement or an
					// append.
					if (findIndex == 1) {
						this.m_map.showMenu ();
						this.m_map.resetUsedArray ();
						this.m_map.updateObjArray ();
					}
				}
			} else {
				if (curInfo.m_resSceneIndex == "bgA") {
					this.m_map.m_backgroundARes = curInfo.m_lid;
					this.m_map.autoMakeBackground (0, new Vector2 (0.8f, 0.7f));
				} else if (curInfo.m_resSceneIndex == "bgB") {
					this.m_map.m_backgroundBRes = curInfo.m_lid;
					this.m_map.autoMakeBackground (1, new Vector2 (0.7f, 0.6f));				
				} else if (curInfo.m_resSceneIndex == "bgC") {
					this.m_map.m_backgroundCRes = curInfo.m_lid;
					this.m_map.autoMakeBackground (2, new Vector2 (0.6f, 0.5f));				
				} else if (curInfo.m_resSceneIndex == "bgD") {
					this.m_map.m_backgroundDRes = curInfo.m_lid;
					this.m_map.autoMakeBackground (3, new Vector2 (0.3f, 0.19f));				
				} else {
					// isResAdded gives a negative value for a resource not yet in the list; such a
					// resource is appended first, then put on the menu.
					int resIndex = this.m_map.isResAdded (info.m_obj);
					if (resIndex < 0) {
						resIndex = this.m_map.addToRes (info.m_obj);
					}
					this.m_map.addtoMenu (resIndex, this.m_map.isResAtMenus (resIndex));
					this.m_map.m_penSize = 1;
				}
			}
		}
	}
	
	/// <summary>
	/// These BaseEventData overloads are empty; clicks are handled by the GameObject overload.
	/// </summary>
	public void onButtonDown (BaseEventData arg0)
	{}
	
	public void onButtonUp (BaseEventData arg0)
	{}
	
	/// <summary>
	/// Rebuilds the grid from m_list. Old children are destroyed, skipping m_content itself because
	/// GetComponentsInChildren includes it. The content is then reset to the origin and to this
	/// object's size.
	/// </summary>
	public void updateButtons ()
	{
		RectTransform[] objs;
		objs = m_content.GetComponentsInChildren <RectTransform> ();
		foreach (RectTransform item in objs) {
			GameObject obj = item.gameObject;
			if (obj && obj != m_content) {
				Destroy (obj);
			}
		}
		
		RectTransform c_trans = m_content.GetComponent <RectTransform> ();
		c_trans.anchoredPosition = new Vector2 (0, 0);
		c_trans.sizeDelta = this.gameObject.GetComponent <RectTransform> ().sizeDelta;
		
		float rectBorder = 3f;
		// Cells are a seventh of the inner width. Column count and gap are then recomputed: with
		// width 706, cells are 100 and (706 - 6) / 104 truncates to 6 columns. The gap becomes
		// (700 - 600) / 7, about 14.29, so the spare space is shared evenly.
		float width = (c_trans.sizeDelta.x - rectBorder * 2) / 7f;
		float iconWidth = width * 0.5f;
		float realBorder = 4f;
		
		int colCount = (int)((c_trans.sizeDelta.x - rectBorder * 2) / (width + realBorder));
		realBorder 
			= (c_trans.sizeDelta.x - rectBorder * 2 - colCount * width) / (colCount + 1);
		
		float posX = realBorder + rectBorder;
		// Rows grow downward from the top edge, so y is negative.
		float posY = 0 - realBorder - rectBorder;
		
		foreach (GameObject item in this.m_list) {
            GameObject obj = null;
            if (item == null)
            {
                continue;
            }
			// Locked items get the price prefab, multi-resource items a different prefab, and all
			// others the plain button.
			if (GDataClassScript.Instance.getItemCount (item.GetComponent <DrawableItemScript> ().m_lid, true) < 1
				&& item.GetComponent <DrawableItemScript> ().m_price > 0) {
				obj = (GameObject)UnityEngine.Resources.Load ("ResButtonPrice");
			} else if (item.GetComponent <DrawableItemScript> ().m_mulRes > 0) {
				obj = (GameObject)UnityEngine.Resources.Load ("ResMulButton");				
			} else {
				obj = (GameObject)UnityEngine.Resources.Load ("ResButton");

			}
			obj = (GameObject)Instantiate (obj);

			obj.transform.parent = m_content.transform;
			RectTransform c_rectTrans = obj.GetComponent <RectTransform> ();
			
			c_rectTrans.anchoredPosition = new Vector2 (posX, posY);

			c_rectTrans.sizeDelta = new Vector2 (width, width);
			ButtonInfoScript info = obj.GetComponent <ButtonInfoScript> ();
			// Every resource button gets ID "tiled" and index 0; only m_obj tells them apart.
			info.m_buttonID = "tiled";
			info.m_obj = item;
			if (item.GetComponent <DrawableItemScript> ().m_iconImage) {
				info.m_image.GetComponent <Image> ().sprite = item.GetComponent <DrawableItemScript> ().m_iconImage;
			} else {
				SpriteRenderer curRender = item.GetComponent <SpriteRenderer> ();
				if (curRender) {
					info.m_image.GetComponent <Image> ().sprite = curRender.sprite;
				}
			}
            // Positions below are in tenths of the cell width. For width 100, a locked button puts
            // its icon at (25, -10) with size 50. The coin icon goes at (30, -71) with size 20,
            // and the price text at (56, -71) with size 40 by 60.
            if (GDataClassScript.Instance.getItemCount (item.GetComponent <DrawableItemScript> ().m_lid, true) < 1
			    && item.GetComponent <DrawableItemScript> ().m_price > 0) {
				info.m_image.GetComponent<RectTransform> ().anchoredPosition 
					= new Vector2 (width / 10f * 2.5f, width / 10f * -1f);
				info.m_image.GetComponent<RectTransform> ().sizeDelta 
					= new Vector2 (iconWidth, iconWidth);

                info.m_bottomIcon.GetComponent <RectTransform> ().anchoredPosition 
					= new Vector2 (width / 10f * 3f, width / 10f * -7.1f);
				info.m_bottomIcon.GetComponent<RectTransform> ().sizeDelta 
					= new Vector2 (width / 10f * 2f, width / 10f * 2f);

				
				info.m_bottomText.GetComponent<RectTransform> ().anchoredPosition 
					= new Vector2 (width / 10f * 5.6f, width / 10f * -7.1f);
				info.m_bottomText.GetComponent<RectTransform> ().sizeDelta 
					= new Vector2 (width / 10f * 4f, width / 10f * 6f);
				Text c_text = info.m_bottomText.GetComponent <Text> ();
				c_text.fontSize = 29;
				c_text.text = item.GetComponent <DrawableItemScript> ().m_price.ToString ();

				info.showPrice ();
			} else 
            {
				// Unlocked buttons centre the 50 icon at (25, -25) for width 100 and hide the
				// price widgets.
				info.m_image.GetComponent<RectTransform> ().anchoredPosition 
					= new Vector2 (width / 10f * 2.5f, width / 10f * -2.5f);
				info.m_image.GetComponent<RectTransform> ().sizeDelta 
					= new Vector2 (iconWidth, iconWidth);
				info.hidePrice ();
            }
            info.m_buttonIndex = 0;
			
			posX += width + realBorder;
			// Wraps when the next cell would pass the right edge. With the numbers above, x runs
			// 17.29, 131.57 and so on to 588.73 for the sixth button, whose successor would end
			// past 706, so the row wraps.
			if (posX + width + realBorder > c_trans.sizeDelta.x) {
				posX = realBorder + rectBorder;
				posY -= width + realBorder;
			}

            // Each button's click component is pointed at this view.
            obj.GetComponent<ResButtonClickScript>().m_info = this;
		}
		
		// Content height covers the current row even when it is still empty: one full wrapped row
		// of 6 leaves posY near -131.57, giving a height of about 245.86.
		c_trans.sizeDelta = new Vector2 (c_trans.sizeDelta.x, (posY - width - realBorder) * -1);
	}
}
