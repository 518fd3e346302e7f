/*
 * Handles the map editor's UI buttons, finds drawable resources in m_resList, builds the tools
 * side menu, and places the player when a scene is entered. Each button made by showToolsMenu (and
 * any other ButtonInfoScript wired to onButtonDown) is told apart by its m_buttonID and
 * m_buttonIndex. onButtonDown then changes shared state such as m_curResIndex, m_penSize,
 * m_eraserSize and m_resMenuShowing, and calls updateUIStatus or showToolsMenu so the UI matches.
 * A negative m_curResIndex means the eraser is active, and the size buttons and tools menu both
 * check for this. putPlayerFromOldScene reuses a player object carried over from the previous
 * scene and picks its start position from saved coordinates, an entry marker, or the edge it left
 * through.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;


using System.Security.Cryptography;

using Random = System.Random;

public partial class AutoMapShowScript : MonoBehaviour {

	/// <summary>
	/// Dispatches on the pressed button's m_buttonID. The checks are separate ifs, not else-ifs, so
	/// a "tiled" button with m_canSelect set runs both its own branch and the highlight step at the
	/// end. Every press first resets m_resTimer to 10.
	/// </summary>
	public void onButtonDown(BaseEventData arg0){
		m_resTimer = 10; 
		GameObject o0 = (GameObject)arg0.selectedObject;
		if (o0)
		{
			ButtonInfoScript bi = o0.GetComponent<ButtonInfoScript>();
			if (bi)
			{
				if (bi.m_buttonID=="save")
				{
					// In game mode 1 or higher, the placeholder names "newMap" and "oldMap" are
					// replaced by the scene ID as the file name. In any other case m_filename is
					// used.
					if(m_gameMode>=1)
					{ 
						if(m_filename=="newMap" || m_filename=="oldMap")
						{
							saveToPath (m_folder+getSceneID()); 
						}
						else
						{
							saveToPath (m_folder+m_filename); 
						}
					}
					else
					{
						saveToPath (m_folder+m_filename); 
					} 
					if(GDataClassScript.Instance.m_userPhotonServer==true)
					{ 
						onSubmitToPhotonServer();
					}

				}

				if (bi.m_buttonID=="zoomAdd")
				{
					cameraZoomOut ();
				}
				if (bi.m_buttonID=="zoomSubtract")
				{
					cameraZoomIn (); 
				}

				if (bi.m_buttonID=="penSizeAdd")
				{ 
					// With the eraser active (negative index) the button changes the eraser size,
					// otherwise the brush size. Both stay within 1..30: at 30 a press raises the
					// size to 31, which is clamped back to 30, and the maximum note is shown
					// instead of the size.
					if(m_curResIndex<0 )
					{ 
						m_eraserSize++;
						if(m_eraserSize>30 )
						{
							m_eraserSize=30;
							GDataClassScript.Instance.showNote ("The eraser has been set to maximum value");  
						}
						else
						{
							GDataClassScript.Instance.showNote (GDataClassScript.Instance.getStr("The eraser size has been set to ")+m_eraserSize.ToString());  
						}
					}
					else
					{ 
						m_penSize++;
						if(m_penSize>30 )
						{
							m_penSize=30;
							GDataClassScript.Instance.showNote ("The brush has been set to maximum value"); 
						}
						else
						{
							GDataClassScript.Instance.showNote (GDataClassScript.Instance.getStr("The brush size has been set to ")+m_penSize.ToString()); 
						}
					}
				}
				// Mirror of penSizeAdd with a floor of 1. At 1 a press drops to 0, which is
				// clamped back to 1, and the minimum note is shown.
				if (bi.m_buttonID=="penSizeSubtract")
				{
					if(m_curResIndex<0 )
					{ 
						m_eraserSize--;
						if(m_eraserSize<1)
						{
							m_eraserSize=1;
							GDataClassScript.Instance.showNote ("The eraser has been set to minimum value");  
						}
						else
						{
							GDataClassScript.Instance.showNote (GDataClassScript.Instance.getStr("The eraser size has been set to ")+m_eraserSize.ToString());  
						}
					}
					else
					{
						m_penSize--;
						if(m_penSize<1)
						{
							m_penSize=1;
							GDataClassScript.Instance.showNote ("The brush has been set to minimum value"); 
						}
						else
						{
							GDataClassScript.Instance.showNote (GDataClassScript.Instance.getStr("The brush size has been set to ")+m_penSize.ToString()); 
						}
					}
				}
				// Index 0 switches to the eraser: it closes the resource menu, resets the eraser
				// size to 1 and rebuilds the tools menu so the size buttons appear.
				if (bi.m_buttonID=="tool")
				{
					if(bi.m_buttonIndex==0)
					{
						m_curResIndex=-1;
						m_resMenuShowing=0;
						updateUIStatus ();
						m_eraserSize=1;

						showToolsMenu ();
					}
					// Index 1 saves with the same naming rule as the save button, then calls
					// makeBox before leaving the editor. The mode switch checks the global
					// GDataClassScript m_gameMode, not this script's m_gameMode.
					if(bi.m_buttonIndex==1)
					{ 

						if(m_gameMode>=1)
						{ 
							if(m_filename=="newMap" || m_filename=="oldMap")
							{
								saveToPath (m_folder+getSceneID()); 
							}
							else
							{
								saveToPath (m_folder+m_filename); 
							}
						}
						else
						{
							saveToPath (m_folder+m_filename); 
						}

						makeBox ();

						if (GDataClassScript.Instance.m_gameMode==1)
						{
							gotoTestMode ();
						}
						else
						{
							gotoGameMode ();
						}
					}

					// Index 2 toggles the resource menu between 0 (hidden) and 1 (shown).
					if (bi.m_buttonIndex==2)
					{ 
						if (m_resMenuShowing==1)
						{
							m_resMenuShowing=0;
						}
						else
						{
							m_resMenuShowing=1;
						}
						updateUIStatus ();
					}
				}
				// Selects the resource whose index is on the button and shows its note if it has
				// one. Rebuilding the tools menu re-checks m_canUsePenSize, so size buttons appear
				// only for resources that allow them. The brush size is reset to 1.
				if (bi.m_buttonID=="tiled")
				{
					m_curResIndex=bi.m_buttonIndex;
					DrawableItemScript r0=getResInfoByIndex(m_curResIndex);
					if(r0 && r0.m_note!=null && r0.m_note.Length>0)
					{
						GDataClassScript.Instance.showNote(r0.m_note); 
					}
					m_resMenuShowing=0;
					updateUIStatus ();
					showToolsMenu (); 
					m_penSize=1;
	
					GameObject o = GameObject.Find ("mainMenus");
					// Returning here also skips the highlight step below.
					if (o == null) {
						return;
					}

				}
				// Darkens the pressed button to 0.3 grey and resets every other ButtonInfoScript
				// under mainMenus to white, so only one button looks selected.
				if(bi.m_canSelect)
				{

					GameObject o = GameObject.Find ("mainMenus");
					if (o == null) {
						return;
					}
					ButtonInfoScript[] temp = o.GetComponentsInChildren<ButtonInfoScript> ();
					foreach (ButtonInfoScript child in temp) {

							if (bi == child) {
								child.gameObject.GetComponent<Image> ().color = new Color (0.3f, 0.3f, 0.3f);
							} else {
								child.gameObject.GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f);
							}


					}
				}


				
			}
		}
	}
	/// <summary>
	/// Does nothing; it only fills the pointer-up slot that createButton takes.
	/// </summary>
	public void onButtonUP(BaseEventData arg0){
		
	}
	/// <summary>
	/// Returns the position of the resource index within m_curResList, which is not the resource
	/// index itself, or -1 if it is absent.
	/// </summary>
	public int isResAtMenus(int c_index)
	{
		for (int t=0;t<m_curResList.Count;t++) {
			if(m_curResList[t]==c_index)
			{
				return t;
			}
		} 


		return -1;
	}
	/// <summary>
	/// When c_old is a position in m_curResList, that entry is removed before the append, so a
	/// reselected resource moves to the end. Otherwise, once the list holds more than 9 entries,
	/// the oldest is dropped: with 10 entries, adding an 11th removes entry 0 and the count stays
	/// 10. The new index is then selected and showMenu redraws.
	/// </summary>
	public void addtoMenu(int c_index,int c_old=-1)
	{
		if (c_old >= 0) {
			m_curResList.RemoveAt(c_old);  		
		}  
		else if (m_curResList.Count>0 && m_curResList.Count>9){
			m_curResList.RemoveAt(0);    
		}
		m_curResList.Add (c_index); 
		m_curResIndex = c_index;

		showMenu (); 
	}
	/// <summary>
	/// Returns the first button under mainMenus whose m_buttonIndex equals the current resource
	/// index. Returns null if mainMenus or a match is missing.
	/// </summary>
	public GameObject getCurButton()
	{
		GameObject o = GameObject.Find ("mainMenus");
		if (o == null) {
			return null;
		}
		ButtonInfoScript[] temp = o.GetComponentsInChildren<ButtonInfoScript> ();
		foreach (ButtonInfoScript child in temp) { 

			if (m_curResIndex==child.m_buttonIndex) {
					return child.gameObject; 
			} 
		} 
		return null;
	}
	public GameObject getResByIndex (int c_index) {
		if (c_index < 0 || c_index >= m_resList.Count) {
			return null;
		}
		return m_resList [c_index];
	}

	/// <summary>
	/// Linear scans over m_resList that skip destroyed or missing entries and entries without
	/// DrawableItemScript. They return the first match, or -1.
	/// </summary>
	public int getResIndexByLid (string c_lid) {
		for (int t=0; t<m_resList.Count; t++) {
			GameObject o=m_resList[t];
			if (o)
			{
				DrawableItemScript di=o.GetComponent<DrawableItemScript>();
				if(di && di.m_lid==c_lid)
				{
					return t;
				}
			}
		}
		return -1;
	}
	public int getResIndexByIndex (string c_index) {
		for (int t=0; t<m_resList.Count; t++) {
			GameObject o=m_resList[t];
			if (o)
			{
				DrawableItemScript di=o.GetComponent<DrawableItemScript>();
				if(di && di.m_resSceneIndex==c_index)
				{
					return t;
				}
			}
		}
		return -1;
	}
	/// <summary>
	/// Returns 0 both when no resource matches and when the match is on layer 0.
	/// </summary>
	public int getResLayerByLid (string c_lid) {
		for (int t=0; t<m_resList.Count; t++) {
			GameObject o=m_resList[t];
			if (o)
			{
				DrawableItemScript di=o.GetComponent<DrawableItemScript>();
				if(di && di.m_lid==c_lid)
				{
					return di.m_layer; 
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Unlike getResLayerByLid, this adds m_mainLayer to the found layer. The not-found result of 0
	/// gets no offset.
	/// </summary>
	public int getResLayerByIndex (string c_index) {
		for (int t=0; t<m_resList.Count; t++) {
			GameObject o=m_resList[t];
			if (o)
			{
				DrawableItemScript di=o.GetComponent<DrawableItemScript>();
				if(di && di.m_resSceneIndex==c_index)
				{
					return di.m_layer+m_mainLayer; 
				}
			}
		}
		return 0;
	}
	public int getResIndexByMat (string c_mat) {
		for (int t=0; t<m_resList.Count; t++) {
			GameObject o=m_resList[t];
			if (o)
			{
				DrawableItemScript di=o.GetComponent<DrawableItemScript>();
				if(di && di.m_mat==c_mat)
				{
					return t; 
				}
			}
		}
		return -1;
	}


	/// <summary>
	/// Same scan as getResIndexByLid, but it returns the object itself, or null.
	/// </summary>
	public GameObject getResByLid (string c_lid) {
		for (int t=0; t<m_resList.Count; t++) {
			GameObject o=m_resList[t];
			if (o)
			{
				DrawableItemScript di=o.GetComponent<DrawableItemScript>();
				if(di && di.m_lid==c_lid)
				{
					return o; 
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Returns null for out-of-range indices and for destroyed entries, because Unity's object bool
	/// check is false for destroyed objects.
	/// </summary>
	public DrawableItemScript getResInfoByIndex(int c_index)
	{
		if (c_index < 0 || c_index >= m_resList.Count) {
			return null;
		}
		if (m_resList[c_index]) {
			return m_resList[c_index].GetComponent<DrawableItemScript>();
		} else {
			return null;
		}
	}
	/// <summary>
	/// Out-of-range gives null, but a missing object or component gives an empty string, so callers
	/// must handle both.
	/// </summary>
	public string getResLidByIndex(int c_index)
	{
		if (c_index < 0 || c_index >= m_resList.Count) {
			return null;
		}
		if (m_resList[c_index]) {
			DrawableItemScript ds=m_resList[c_index].GetComponent<DrawableItemScript>();
			if(ds)
			{
				return ds.m_lid;
			}
			else
			{
				return string.Empty;
			}
		} else {
			return string.Empty;
		}
	}	
	/// <summary>
	/// Gives tile coordinates relative to this object's position. The int cast truncates toward
	/// zero: an x offset of 2.5 with tile width 1 gives 2, and an offset of -0.5 gives 0, not -1.
	/// Returns (-1,-1) when there is no player.
	/// </summary>
	public Vector2 getPlayerTiledPos(){
		if (m_player) {
			int l0=(int)((m_player.transform.position.x-this.gameObject.transform.position.x)/m_tiledWdith);
			int l1=(int)((m_player.transform.position.y-this.gameObject.transform.position.y)/m_tiledHeight);
			return new Vector2(l0,l1);  
		}

		return new Vector2(-1,-1); 
	}

	/// <summary>
	/// Clears and rebuilds a single column of buttons in m_objSysToolsMenu. GetComponentsInChildren
	/// includes the parent's own RectTransform, which is why the parent is skipped when destroying.
	/// </summary>
	public void showToolsMenu()
	{
		GameObject parent = m_objSysToolsMenu; 
		if (parent == null) {
			return;
		} 
		RectTransform[] childList = parent.GetComponentsInChildren<RectTransform>();
		for (int cur=0; cur < childList.Length; cur++) {
			GameObject cur_child = childList [cur].gameObject;
			if ( cur_child && cur_child != parent) {
				Destroy( cur_child);
			}
		} 
		// Screen.width is an int, so this divides as integers: 1920/18 gives 106, not 106.67.
		// Icons are 70% of the button.
		float pw=Screen.width/18; 
		float paddingLeft=10f;
		float padding=paddingLeft; 

		float cveticonSize=pw*.7f;
		int buttonIndex=0; 
		GameObject n;
		float posx=paddingLeft;
		float posy=-paddingLeft;
		RectTransform rc = parent.GetComponent<RectTransform>(); 
		DrawableItemScript t=null;
		rc.sizeDelta=new Vector2(pw+padding*2+5,300);
		 {
			n=createButton(parent,new Vector2(posx,posy),new Vector2(pw,pw),new UnityAction<BaseEventData>(onButtonUP),new UnityAction<BaseEventData>(onButtonDown));
			Sprite sp=new Sprite();
			Texture2D texture=(Texture2D)Resources.Load("UIIcon/UIZoomOut");
			sp=Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

			ButtonInfoScript bs= n.GetComponent<ButtonInfoScript>();
			bs.m_buttonID="zoomAdd";
			bs.m_buttonIndex=0;
			bs.m_image.GetComponent<Image>().sprite=sp;
			bs.m_image.GetComponent<RectTransform>().sizeDelta=new Vector2(cveticonSize,cveticonSize);
			// Each button moves the next one down by one button plus the padding.
			posy-=(pw+padding);buttonIndex++;
		}
		{ 
			n=createButton(parent,new Vector2(posx,posy),new Vector2(pw,pw),new UnityAction<BaseEventData>(onButtonUP),new UnityAction<BaseEventData>(onButtonDown));
			Sprite sp=new Sprite();
			Texture2D texture=(Texture2D)Resources.Load("UIIcon/UIZoomIn");
			sp=Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			
			ButtonInfoScript bs= n.GetComponent<ButtonInfoScript>();
			bs.m_buttonID="zoomSubtract";
			bs.m_buttonIndex=0;
			bs.m_image.GetComponent<Image>().sprite=sp;
			bs.m_image.GetComponent<RectTransform>().sizeDelta=new Vector2(cveticonSize,cveticonSize);
			posy-=(pw+padding);buttonIndex++;
		}  
		// t stays null when nothing valid is selected, so only the eraser case (-1) shows the size
		// buttons without a resource.
		if (m_curResIndex >= 0 && m_curResIndex < m_resList.Count) {
			GameObject c_res = m_resList [m_curResIndex];
			t = c_res.GetComponent<DrawableItemScript> (); 
		}
		if (m_curResIndex == -1 || (t && t.m_canUsePenSize!=0)) {
			rc.sizeDelta=new Vector2(pw+padding*2+5,300);
			{ 
				n=createButton(parent,new Vector2(posx,posy),new Vector2(pw,pw),new UnityAction<BaseEventData>(onButtonUP),new UnityAction<BaseEventData>(onButtonDown));
				Sprite sp=new Sprite();
				Texture2D texture=(Texture2D)Resources.Load("UIIcon/pencilAdd");
				sp=Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				
				ButtonInfoScript bs= n.GetComponent<ButtonInfoScript>();
				bs.m_buttonID="penSizeAdd";
				bs.m_buttonIndex=0;
				bs.m_image.GetComponent<Image>().sprite=sp;
				bs.m_image.GetComponent<RectTransform>().sizeDelta=new Vector2(cveticonSize,cveticonSize);
				posy-=(pw+padding);buttonIndex++;
			}
			{ 
				n=createButton(parent,new Vector2(posx,posy),new Vector2(pw,pw),new UnityAction<BaseEventData>(onButtonUP),new UnityAction<BaseEventData>(onButtonDown));
				Sprite sp=new Sprite();
				Texture2D texture=(Texture2D)Resources.Load("UIIcon/pencilSubtract");
				sp=Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				
				ButtonInfoScript bs= n.GetComponent<ButtonInfoScript>();
				bs.m_buttonID="penSizeSubtract";
				bs.m_buttonIndex=0;
				bs.m_image.GetComponent<Image>().sprite=sp;
				bs.m_image.GetComponent<RectTransform>().sizeDelta=new Vector2(cveticonSize,cveticonSize);
				posy-=(pw+padding);buttonIndex++;
			} 
		} 
		// Fits the panel height to the buttons placed. With pw 106 and two buttons, posy ends at
		// -10-116-116 = -242, giving a height of 252. The width is pw+25.
		rc.sizeDelta=new Vector2(pw+padding*2+5,posy*-1+padding);
	}

	/// <summary>
	/// Returns 1 after placing the object named "FixedPlayer", or 0 if none exists. Renaming it to
	/// "Player" means a later call no longer finds it under the old name.
	/// </summary>
	public int putPlayerFromOldScene(Vector3 c_pos)
	{
		GameObject player = null; 
		GameObject fixedPlayer = GameObject.Find ("FixedPlayer");
		if (fixedPlayer) {
			player=fixedPlayer;
			player.name = "Player";
			PlayerScript ps=player.GetComponent<PlayerScript>();

			ps.m_body.isKinematic=false;
			ps.relinkUI();  
	
			GameObject enter = GameObject.Find ("EnterPoint");
			if(enter==null)
			{
				enter = GameObject.Find ("EnterAndExitPoint");
			}

			// Saved coordinates are used only outside "sfGame", at scene depth 0, with
			// m_playerLoadPos 1. A negative saved value means none; each value is reset to -1
			// after use, so it applies only once.
			if(GDataClassScript.Instance.m_curGame!="sfGame" && GDataClassScript.Instance.m_sceneDetph==0 && GDataClassScript.Instance.m_playerLoadPos==1)
			{
				Vector3 oldPos=player.transform.position;
				if(GDataClassScript.Instance.m_playerSavedPosX>=0)
				{
					oldPos.x=GDataClassScript.Instance.m_playerSavedPosX; 
					GDataClassScript.Instance.m_playerSavedPosX=-1;
				}
				if(GDataClassScript.Instance.m_playerSavedPosY>=0)
				{
					oldPos.y=GDataClassScript.Instance.m_playerSavedPosY; 
					GDataClassScript.Instance.m_playerSavedPosY=-1;
				}
				player.transform.position=oldPos;
				m_player=player;
				// DontRequireReceiver keeps this from logging an error if no component handles
				// startRun.
				player.SendMessage("startRun",SendMessageOptions.DontRequireReceiver); 
				return 1;
			} 
			else if( enter!=null)
			{
				player.transform.position=new Vector3(enter.transform.position.x,enter.transform.position.y,player.transform.position.z);

				m_player=player;
				player.GetComponent<PlayerScript>().relinkUI(); 
				player.SendMessage("startRun",SendMessageOptions.DontRequireReceiver); 
				return 1;
			}
			else
			{
				PlayerScript ps0=player.GetComponent<PlayerScript>();  
				// Tile movement is kinematic and snaps to tile centres. For "l" the player lands
				// in the rightmost column at origin+tileWidth*width-tileWidth/2: with width 20 and
				// tile width 1 that is origin+19.5. The y is snapped as (int)(3.7/1)*1+0.5 = 3.5.
				// m_lastScenePos is used without subtracting this object's origin.
				if(m_moveByTiled==true)
				{
					ps0.m_body.isKinematic=true;
					if(ps0.m_lastSceneFrame=="l")
					{
						player.transform.position=new Vector3(this.gameObject.transform.position.x+m_tiledWdith*m_width-m_tiledWdith/2,
						                                  (int)(ps0.m_lastScenePos.y/m_tiledHeight)*m_tiledHeight+m_tiledHeight/2,player.transform.position.z);  
					}
					if(ps0.m_lastSceneFrame=="r")
					{
						player.transform.position=new Vector3(this.gameObject.transform.position.x+m_tiledWdith/2,
						                                  (int)(ps0.m_lastScenePos.y/m_tiledHeight)*m_tiledHeight+m_tiledHeight/2,player.transform.position.z);  
					}
					if(ps0.m_lastSceneFrame=="b")
					{
						player.transform.position=new Vector3((int)(ps0.m_lastScenePos.x/m_tiledWdith)*m_tiledWdith+m_tiledWdith/2,
						                                  this.gameObject.transform.position.y+m_tiledHeight*m_height-m_tiledHeight/2,player.transform.position.z);  
					}
					if(ps0.m_lastSceneFrame=="t")
					{
						player.transform.position=new Vector3((int)(ps0.m_lastScenePos.x/m_tiledWdith)*m_tiledWdith+m_tiledWdith/2,
						                                  this.gameObject.transform.position.y+m_tiledHeight/2,player.transform.position.z);   
					}
					if(ps0.m_lastSceneFrame=="tiled")
					{ 
						player.transform.position=new Vector3(c_pos.x,c_pos.y,player.transform.position.z); 
					}
					// Clears any pending tile target and residual velocity carried over from the
					// old scene.
					ps0.m_targetPos=new Vector2(0,0);
					ps0.m_body.velocity=new Vector2(0,0);
				}
				else
				{
					// Physics movement keeps the crossing coordinate and places the player just
					// inside the opposite edge, 0.8 from the side or 0.1 below the top. For "t"
					// the player is placed 1.9 below the origin; a jump is queued 0.1 s later and
					// the camera script's setTimeScale is called with 0.8 and 50.
					ps0.m_body.isKinematic=false;
					if(ps0.m_lastSceneFrame=="l")
					{
						player.transform.position=new Vector3(this.gameObject.transform.position.x+m_tiledWdith*m_width-.8f,
						                                  ps0.m_lastScenePos.y,player.transform.position.z);  
					}
					if(ps0.m_lastSceneFrame=="r")
					{
						player.transform.position=new Vector3(this.gameObject.transform.position.x+.8f,
						                                  ps0.m_lastScenePos.y,player.transform.position.z);  
					}
					if(ps0.m_lastSceneFrame=="b")
					{
						player.transform.position=new Vector3(ps0.m_lastScenePos.x,
						                                  this.gameObject.transform.position.y+m_tiledHeight*m_height-0.1f,player.transform.position.z);  
					}
					if(ps0.m_lastSceneFrame=="t")
					{
						player.transform.position=new Vector3(ps0.m_lastScenePos.x,
						                                  this.gameObject.transform.position.y-1.9f,player.transform.position.z);  
						Invoke("playerJump",0.1f);
						Camera.main.GetComponent<CameraConMainScript>().setTimeScale(0.8f,50); 
					}
					if(ps0.m_lastSceneFrame=="tiled")
					{ 
						player.transform.position=new Vector3(c_pos.x,c_pos.y,player.transform.position.z); 
					}
				}

				m_player=player;
				if(player.GetComponent<SpriteRenderer>())
				{
					player.GetComponent<SpriteRenderer>().enabled=true;
				}
				ps0.relinkUI();
				player.SendMessage("startRun",SendMessageOptions.DontRequireReceiver);
				ps0.updateInfo();
				GDataClassScript.Instance.updateUI();
				if(GDataClassScript.Instance.m_userPhotonServer==true)
				{
					// The player's m_lid is passed as the prefab name for the networked copy.
					PhotonNetwork.Instantiate(player.GetComponent<DrawableItemScript>().m_lid, player.transform.position,player.transform.rotation, 0,player); 
				}
				return 1;
			}
		}

		return 0;
	} 

	/// <summary>
	/// Reached only by name through Invoke, so renaming this method breaks the delayed jump. It
	/// pushes the player's body upward with a force of 26000.
	/// </summary>
	void playerJump()
	{ 
		PlayerScript m_ps=m_player.GetComponent<PlayerScript>(); 
		m_ps.m_body.AddForce (new Vector2(0, 26000 ));
	} 
}
