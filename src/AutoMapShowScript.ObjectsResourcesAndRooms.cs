/*
 * Keeps a layered tile map in step with the scene and the network. Per-layer cell grids hold
 * resource indices into m_resList. updateTiled fills m_layerTestArray, the updateObjArray passes
 * hand pending cells (m_layerUseArray true) to updateObj and then clear them, and the light
 * methods tint sprites near the camera. The rest registers resources, builds collision boxes,
 * places objects at random tiles and runs the Photon chain OnConnectedToMaster → lobby → joinRoom
 * → OnJoinedRoom, which loads the map and runs the object passes in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public partial class AutoMapShowScript : MonoBehaviour
{
	/// <summary>
	/// Walks every cell of every layer, ignoring the camera. Pending cells holding a resource whose
	/// tag is not ground, owground, bground or image go to updateObj with mode 0 and are then
	/// cleared. Cells with those four tags stay pending for updateObjArray, which decides them by
	/// the tiling test.
	/// </summary>
	public void updateObjArrayDontTiled()
	{


		int startX = 0;
		int startY = 0;
        int endX = m_width - 1;
		int endY =  m_height- 1;

		Debug.Log("updateObjArrayDontTiled");
        {
            for (int j = startY; j <= endY; j++)
            {
                for (int i = startX; i <= endX; i++)
                {
                    for (int k = 0; k < m_layerCount; k++)
                    {
                        if (!m_layerUseArray[k, i, j])
                        {
                            continue;
                        }
                        // A negative index marks an empty cell, so it is never looked up in
                        // m_resList.
                        if(m_layerArray[k, i, j] >= 0)
                        {
                            GameObject obj = m_resList[m_layerArray[k, i, j]];
                            if (obj.tag != "ground" &&
                                obj.tag != "owground" &&
                                obj.tag != "bground" &&
                                obj.tag != "image")
                            {
                                updateObj(k, i, j, 0);
                                // Clearing the flag makes every later pass skip this cell, so each
                                // cell is handed to updateObj at most once.
                                m_layerUseArray[k, i, j] = false;
                            }
                        }
                    }
                }
            }
        }

	}
	/// <summary>
	/// Turns the camera's view rectangle into a tile range with a three-tile margin on each side.
	/// For example, camera x 10, screen width 8 world units and tile width 1 give p1.x 6 and p2.x
	/// 14, so startX is 3 and endX is 17. The overload clamps the range to the map.
	/// </summary>
	public void updateObjArray()
	{
        int startX = 0;
        int startY = 0;
        int endX = m_width - 1;
        int endY = m_height - 1;

        Vector2 p1 = new Vector2();
        Vector2 p2 = new Vector2();

        p1.x = Camera.main.gameObject.transform.position.x - getScreenWidthInGame() / 2;
        p1.y = Camera.main.gameObject.transform.position.y - getScreenHeightInGame() / 2;

        p2.x = Camera.main.gameObject.transform.position.x + getScreenWidthInGame() / 2;
        p2.y = Camera.main.gameObject.transform.position.y + getScreenHeightInGame() / 2;

        // The int cast truncates toward zero, so a slightly negative edge becomes 0 before the
        // margin is subtracted. The clamp in the overload absorbs any negative result.
        startX = (int)(p1.x / m_tiledWdith) - 3;
        startY = (int)(p1.y / m_tiledHeight) - 3;
        endX = (int)(p2.x / m_tiledWdith) + 3;
        endY = (int)(p2.y / m_tiledHeight) + 3;

        updateObjArray( startX,  startY,  endX,  endY);

	}
    /// <summary>
    /// Returns at once when there are no layers. Otherwise it clamps the range to the grid and, for
    /// each cell, runs two passes over the layers. The first sends pending layers whose test value
    /// differs from the layer value to updateObj with mode 0. The second sends the remaining
    /// pending layers, whose values match, with mode 1. Because the first pass clears the flag, no
    /// layer of a cell is handled by both passes.
    /// </summary>
    public void updateObjArray(int c_startx, int c_starty,int c_endx, int c_endy)
    {
		if(m_layerCount < 1)
		{
			return;
		}
        int startX = c_startx;
        int startY = c_starty;
        int endX = c_endx;
        int endY = c_endy;
        if (startX < 0)
        {
            startX = 0;
        }
        if (startY < 0)
        {
            startY = 0;
        }
        if (endX >= m_width)
        {
            endX = m_width - 1;
        }
        if (endY >= m_height)
        {
            endY = m_height - 1;
        }
		for (int j = startY;j <= endY;j++)
		{
			for (int i = startX;i <= endX;i++)
			{

				for (int k = 0; k < m_layerCount; k++)
				{
					if (!m_layerUseArray[k, i, j])
					{
						continue;
					}
					// m_layerTestArray holds -1 unless updateTiled copied the cell's own value in.
					// A difference here therefore means the tiling rules did not mark this cell.
					if(m_layerTestArray[k, i, j] != m_layerArray[k, i, j])
					{
						updateObj(k, i, j, 0);
						m_layerUseArray[k, i, j] = false;
					}
				}
				for (int k = 0; k < m_layerCount; k++)
				{
					if (!m_layerUseArray[k, i, j])
					{
						continue;
					}

                    if (m_layerTestArray[k, i, j] == m_layerArray[k, i, j])
					{
						updateObj(k, i, j, 1);
						m_layerUseArray[k, i, j] = false;
					}
				}
			}
		}
	}
	/// <summary>
	/// Tints sprites in the camera window by their distance to the player alone, in tile units.
	/// Brightness is 1 within one tile, otherwise 1 - (d-1)*0.3 with a floor of 0.1. For example, d
	/// 3 gives 0.4, and d 5 gives -0.2, raised to 0.1. Grass, image, enemy and reward are always
	/// tinted, while ground, bground, owground and box are tinted only when m_useCustLight is set.
	/// </summary>
	public void updateObjLight1()
	{
        if (m_layerCount < 1)
        {
            return;
        }
		
		int startX = 0;
		int startY = 0;
		int endX = 0;
		int endY = 0;

		Vector2 p1 = new Vector2();
		Vector2 p2 = new Vector2();

		p1.x = Camera.main.gameObject.transform.position.x - getScreenWidthInGame() / 2;
		p1.y = Camera.main.gameObject.transform.position.y - getScreenHeightInGame() / 2;

		p2.x = Camera.main.gameObject.transform.position.x + getScreenWidthInGame() / 2;
		p2.y = Camera.main.gameObject.transform.position.y + getScreenHeightInGame() / 2;

		startX = (int)(p1.x / m_tiledWdith) - 3;
		startY = (int)(p1.y / m_tiledHeight) - 3;
		endX = (int)(p2.x / m_tiledWdith) + 3;
		endY = (int)(p2.y / m_tiledHeight) + 3;
		

        if (startX < 0)
        {
            startX = 0;
        }
        if (startY < 0)
        {
            startY = 0;
        }
        if (endX >= m_width)
        {
            endX = m_width - 1;
        }
        if (endY >= m_height)
        {
            endY = m_height - 1;
        }

        if (m_player != null)
        {
            for (int j = startY; j <= endY; j++)
            {
                for (int i = startX; i <= endX; i++)
                {
                    for (int k = 0; k < m_layerCount; k++)
                    {
                        if (m_layerInfos[k, i, j] != null)
                        {
							DrawableItemScript info = m_layerInfos[k, i, j];

                            if ((m_useCustLight && (info.m_type == "ground" ||
                                info.m_type == "bground" ||
                                info.m_type == "owground" ||
                                info.m_type == "box")) ||
								info.m_type == "grass" ||
								info.m_type == "image" ||
								info.m_type == "enemy"||
								info.m_type == "reward")
                            {
                                SpriteRenderer sr = info.m_sr;
                                if (sr)
                                {
                                    // Cell indices serve directly as tile coordinates, and the
                                    // player's world position is divided by the tile size, so the
                                    // distance is measured in tiles.
                                    float distance = Vector2.Distance(new Vector2(i,j), new Vector2(m_player.transform.position.x / m_tiledWdith, m_player.transform.position.y / m_tiledHeight));
                                    if (distance < 1)
                                    {
                                        // Reading SpriteRenderer.material gives this renderer its
                                        // own material instance, so the tint does not spread to
                                        // other sprites sharing the material.
                                        sr.material.color = new Color(1,1,1,1);
                                    }
                                    else
                                    {
                                        float offsetV = 1 - (distance - 1) * 0.3f;
                                        if(offsetV < 0.1f)
                                        {
                                            offsetV = 0.1f;
                                        }
                                        sr.material.color = new Color(offsetV, offsetV, offsetV, 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

	}
    /// <summary>
    /// Like updateObjLight1, but it adds light points and a line-of-sight test. Each light point
    /// adds 0.4 times its own falloff, 1 - (d-1)*0.5. The player adds its 0.3 falloff at full
    /// weight. A cell hidden from the player loses 0.3 from each contribution unless it is a "ga"
    /// tile, and each term is floored at 0.1. The sum is clamped to 0.1..1. For example, the player
    /// at d 2 gives 0.7, and one light at d 3 gives 0, floored to 0.1 and weighted to 0.04, for a
    /// total of 0.74.
    /// </summary>
    public void updateObjLight()
    {
        if (m_layerCount < 1)
        {
            return;
        }

        int startX = 0;
        int startY = 0;
        int endX = 0;
        int endY = 0;

        Vector2 p1 = new Vector2();
        Vector2 p2 = new Vector2();

        p1.x = Camera.main.gameObject.transform.position.x - getScreenWidthInGame() / 2;
        p1.y = Camera.main.gameObject.transform.position.y - getScreenHeightInGame() / 2;

        p2.x = Camera.main.gameObject.transform.position.x + getScreenWidthInGame() / 2;
        p2.y = Camera.main.gameObject.transform.position.y + getScreenHeightInGame() / 2;

        startX = (int)(p1.x / m_tiledWdith) - 3;
        startY = (int)(p1.y / m_tiledHeight) - 3;
        endX = (int)(p2.x / m_tiledWdith) + 3;
        endY = (int)(p2.y / m_tiledHeight) + 3;

        if (startX < 0)
        {
            startX = 0;
        }
        if (startY < 0)
        {
            startY = 0;
        }
        if (endX >= m_width)
        {
            endX = m_width - 1;
        }
        if (endY >= m_height)
        {
            endY = m_height - 1;
        }
		List<DrawableItemScript> lightList = new List<DrawableItemScript>();
        // Light points are taken only from the layer just above m_mainLayer, so that layer index
        // must be below m_layerCount. They are also only those cells whose resource scene index is
        // "la" and that lie inside the camera window.
        if (m_custLightUseLightPoints)
		{

            for (int j = startY; j <= endY; j++)
            {
                for (int i = startX; i <= endX; i++)
                {
                    {
                        if (m_layerInfos[m_mainLayer + 1, i, j] && m_layerInfos[m_mainLayer + 1, i, j].m_resSceneIndex == "la")
                        {
                            lightList.Add(m_layerInfos[m_mainLayer + 1, i, j]);
                        }
                    }
                }
            }
		}
        if (m_player != null)
        {
            for (int j = startY; j <= endY; j++)
            {
                for (int i = startX; i <= endX; i++)
                {
                    // The occlusion test is run once per cell against the player's truncated tile
                    // position. That result is also reused for the light-point contributions,
                    // which are not ray-tested themselves.
                    bool isHide = testLight(i, j, (int)(m_player.transform.position.x / m_tiledWdith), (int)(m_player.transform.position.y / m_tiledHeight));
                    for (int k = 0; k < m_layerCount; k++)
                    {
                        if (m_layerInfos[k, i, j] != null)
                        {
                            DrawableItemScript info = m_layerInfos[k, i, j];

                            if ((m_useCustLight && (info.m_type == "ground" ||
                                info.m_type == "bground" ||
                                info.m_type == "owground" ||
                                info.m_type == "box")) ||
								info.m_type == "grass" ||
								info.m_type == "image" ||
					            info.m_type == "enemy" ||
					            info.m_type == "reward")
                            {
                                SpriteRenderer sr = info.m_sr;
                                if (sr)
                                {
									float offsetV = 0;
									if (m_custLightUseLightPoints)
									{
                                    	// Each light point adds its weighted share, so several
                                    	// nearby lights can push the total above 1 before the
                                    	// final clamp.
                                    	foreach(DrawableItemScript item  in lightList)
										{
										    float distance = Vector2.Distance(new Vector2(i,j), new Vector2(item.gameObject.transform.position.x / m_tiledWdith, item.gameObject.transform.position.y / m_tiledHeight));
                                            float curOffset;
										    if (distance < 1)
										    {
												curOffset = 1;
										    }
										    else
										    {
										        curOffset = 1 - (distance - 1) * 0.5f;
                                                if(isHide && info.m_resSceneIndex != "ga")
                                                {
                                                    curOffset-= 0.3f;
                                                }
										        if(curOffset < 0.1f)
										        {
												    curOffset = 0.1f;
									        	}							
                                            }
											offsetV += curOffset * 0.4f;															

										}
									}
									{
									    float distance = Vector2.Distance(new Vector2(i,j), new Vector2(m_player.transform.position.x / m_tiledWdith, m_player.transform.position.y / m_tiledHeight));
                                        float curOffset;
									    if (distance < 1)
									    {
							    			curOffset  = 1;
									    }
									    else
									    {
									        curOffset = 1 - (distance - 1) * 0.3f;
                                            if(isHide && info.m_resSceneIndex != "ga")
                                            {
                                                curOffset-= 0.3f;
                                            }
								    	    if(curOffset < 0.1f)
									        {
							    			    curOffset = 0.1f;
									    	}
                                        }						
                                        offsetV += curOffset;
									}
									// The clamp keeps the grey value in 0.1..1 whatever the number
									// of light points.
									if(offsetV < 0.1f)
									{
										offsetV = 0.1f;
									}
									if(offsetV > 1f)
									{
										offsetV = 1f;
									}
							    	sr.material.color = new Color(offsetV, offsetV, offsetV, 1);
                                }
                            }
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// Reports whether the straight line from the light tile to the target tile is blocked. Both
    /// ends sit at the tile's horizontal centre and bottom edge. The line is sampled at steps i =
    /// 1..9 while i is below the line length, using the GDataClassScript line helpers. A sample
    /// outside the grid counts as blocked, as does one landing on a main-layer cell whose scene
    /// index is "ga" or "b_tiled". Blockers beyond the ninth step are never seen.
    /// </summary>
    private bool testLight(int c_x, int c_y, int c_lx, int c_ly)
    {
       float pos_x = c_x * m_tiledWdith + m_tiledWdith / 2;
       float pos_y = c_y * m_tiledHeight;
       float l_pos_x = c_lx * m_tiledWdith + m_tiledWdith / 2;
       float l_pos_y = c_ly * m_tiledHeight;
       float angle = GDataClassScript.Instance.getLineAngle(l_pos_x, l_pos_y, pos_x, pos_y);
       float len = GDataClassScript.Instance.getLineLen(l_pos_x, l_pos_y, pos_x, pos_y);

       for(int i = 1; i < len && i < 10; i++)
       {
            float curPos_x = l_pos_x + GDataClassScript.Instance.getLinePosByAngle(i, angle).x;
            float curPos_y = l_pos_y + GDataClassScript.Instance.getLinePosByAngle(i, angle).y;
            int arr_x = (int)(curPos_x / m_tiledWdith);
            int arr_y = (int)(curPos_y / m_tiledHeight);
            if(arr_x < 0 || arr_x >= m_width)
            {
                return true;
            }
            if(arr_y < 0 || arr_y >= m_height)
            {
                return true;
            }
            if(m_layerInfos[m_mainLayer, arr_x, arr_y])
            {
                if(m_layerInfos[m_mainLayer, arr_x, arr_y].m_resSceneIndex == "ga" ||
                    m_layerInfos[m_mainLayer, arr_x, arr_y].m_resSceneIndex == "b_tiled")
                {
                    return true;
                }
            }
       }
       return false;
    }
	/// <summary>
	/// Rebuilds m_layerTestArray over the whole map, layer by layer. It resets each layer to -1,
	/// then applies the neighbour rules twice. A cell's own value is copied in when its top and
	/// bottom neighbours both differ from it, when its left and right neighbours both differ, or
	/// when all four orthogonal neighbours match and exactly one diagonal pair matches (top-left
	/// with bottom-right, or top-right with bottom-left). A fully surrounded interior cell matches
	/// none of these and stays -1.
	/// </summary>
	public void updateTiled()
	{
        if (m_layerCount < 1)
        {
            return;
        }

        int startX = 0;
        int startY = 0;
        int endX = m_width - 1;
        int endY = m_height - 1;


        if (startX < 0)
        {
            startX = 0;
        }
        if (startY < 0)
        {
            startY = 0;
        }
        if (endX >= m_width)
        {
            endX = m_width - 1;
        }
        if (endY >= m_height)
        {
            endY = m_height - 1;
        }
		for (int k = 0; k < m_layerCount; k++)
		{
			for (int j = startY;j <= endY;j++)
			{
				for (int i = startX;i <= endX;i++)
				{
					m_layerTestArray[k, i, j] = -1;
				}
			}
		// Marks are only ever set to the cell's own value during both rounds, so a cell marked in
		// the first round stays marked in the second.
		for (int r = 0; r < 2; r++)
		{
		for (int j = startY;j <= endY;j++)
		{
			for (int i = startX;i <= endX;i++)
			{	
                int topId = getTiledID(k, i, j+1);
				int downId = getTiledID(k, i, j-1);
				int leftId = getTiledID(k, i-1, j);
				int rightId = getTiledID(k, i+1, j);

				int leftTopId = getTiledID(k, i-1, j+1);
				int rightTopId = getTiledID(k, i+1, j+1);
				int leftBottomId = getTiledID(k, i-1, j-1);
				int rightBottomId = getTiledID(k, i+1, j-1);

                {
                    // Any neighbour whose id equals what getMapTest returns for that position is
                    // treated as absent (-1), so it cannot count as matching this cell.
                    if (topId == getMapTest(k, i, j + 1))
                    {
                        topId = -1;
                    }
                    if (downId == getMapTest(k, i, j - 1))
                    {
                        downId = -1;
                    }
                    if (leftId == getMapTest(k, i - 1, j))
                    {
                        leftId = -1;
                    }
                    if (rightId == getMapTest(k, i + 1, j))
                    {
                        rightId = -1;
                    }
                    if (leftTopId == getMapTest(k, i - 1, j + 1))
                    {
                        leftTopId = -1;
                    }
                    if (rightTopId == getMapTest(k, i + 1, j + 1))
                    {
                        rightTopId = -1;
                    }
                    if (leftBottomId == getMapTest(k, i - 1, j - 1))
                    {
                        leftBottomId = -1;
                    }
                    if (rightBottomId == getMapTest(k, i + 1, j - 1))
                    {
                        rightBottomId = -1;
                    }

                    int curDepthId = m_layerArray[k, i, j];
                    if (
                        topId == curDepthId &&
                        downId == curDepthId &&
                        leftId == curDepthId &&
                        rightId == curDepthId)
                    {
                        if (leftTopId == curDepthId && rightTopId != curDepthId && leftBottomId != curDepthId && rightBottomId == curDepthId)
                        {
                            m_layerTestArray[k, i, j] = curDepthId;
                        }
                        if (leftTopId != curDepthId && rightTopId == curDepthId && leftBottomId == curDepthId && rightBottomId != curDepthId)
                        {
                            m_layerTestArray[k, i, j] = curDepthId;
                        }

                    }
                    // For example, a cell in a one-tile-high horizontal strip has both left and
                    // right matching, but top and bottom both differ, so this rule marks it.
                    if (
                        topId != curDepthId &&
                        downId != curDepthId
                        )
                    {
                        m_layerTestArray[k, i, j] = curDepthId;

                    }
                    if (
                    leftId != curDepthId &&
                    rightId != curDepthId
                    )
                    {
                        m_layerTestArray[k, i, j] = curDepthId;

                    }
                }
			}
		}
		}
		}
	}
	/// <summary>
	/// Builds collision shapes for each layer. It first calls autoMakeBoxByLayerMask for the Unity
	/// layers named ground, Water and superSlug. It then calls the matching builder for every
	/// registered resource tagged owground or bground, passing the resource's layer and its index
	/// in m_resList. LayerMask.NameToLayer returns -1 for a layer name that is not defined.
	/// </summary>
	public void makeBox()
	{
        for (int i = 0; i < m_layerCount; i++)
        {
            autoMakeBoxByLayerMask(i, LayerMask.NameToLayer("ground"));
            autoMakeBoxByLayerMask(i, LayerMask.NameToLayer("Water"));
            autoMakeBoxByLayerMask(i, LayerMask.NameToLayer("superSlug"));
        }
        for (int i = 0; i < m_resList.Count; i++)
		{
			GameObject obj = m_resList[i];
			if (obj.tag == "owground")
			{
				autoMakeOWGround(obj.GetComponent<DrawableItemScript>().m_layer, i);
			}
            if (obj.tag == "bground")
            {
                autoMakeBGround(obj.GetComponent<DrawableItemScript>().m_layer, i);
            }
		}
	}
	/// <summary>
	/// Linear search by m_lid that returns the first matching index or -1. Unlike isResAddedByLid,
	/// it does not check for null, so c_obj and every entry must carry a DrawableItemScript.
	/// </summary>
	public int isResAdded(GameObject c_obj)
	{
		for (int i = 0; i < m_resList.Count; i++)
		{
			
			GameObject oldObj = m_resList[i];
			DrawableItemScript dataOld = oldObj.GetComponent<DrawableItemScript>();
			DrawableItemScript dataNew = c_obj.GetComponent<DrawableItemScript>();
			if(dataOld.m_lid == dataNew.m_lid)
			{
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// An entry matches only when theme, scene index and m_mat all equal the arguments. When c_mat
	/// is omitted, only entries whose m_mat equals the default match.
	/// </summary>
	public int isResAddedbyResid(string c_theme, string c_resid, string c_mat = "")
	{
		for (int i = 0; i < m_resList.Count; i++)
		{
			
			GameObject oldObj = m_resList[i];
			DrawableItemScript dataOld = oldObj.GetComponent<DrawableItemScript>();
			if(dataOld.m_resTheme == c_theme && dataOld.m_resSceneIndex == c_resid && dataOld.m_mat == c_mat)
			{
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Destroyed entries and entries without a DrawableItemScript are skipped rather than throwing,
	/// and the first matching index is returned.
	/// </summary>
	public int isResAddedByLid(string c_lid)
	{
		for (int i = 0; i < m_resList.Count; i++)
		{
			
			GameObject oldObj = m_resList[i];
			if(oldObj)
			{
				DrawableItemScript dataOld = oldObj.GetComponent<DrawableItemScript>();
				if (dataOld)
				{
					if (dataOld.m_lid == c_lid)
					{
						return i;
					}
				}
			}
		}
		return -1;
	}
	/// <summary>
	/// Appends the object and returns its new index, or -1 for a null object. Objects without a
	/// DrawableItemScript are still added. Registering a "g" or "f" resource resets the square tile
	/// size to its sprite width minus 0.001, and resets pixcelScale as well. Every later window,
	/// light and placement calculation then uses the new size, and the last such resource added
	/// wins.
	/// </summary>
	public int addToRes(GameObject c_obj)
	{
		if (c_obj)
		{
			DrawableItemScript itemInfo = c_obj.GetComponent<DrawableItemScript>();
			if (itemInfo)
			{
				// The name uses the count before the add, which is the new index. For example, a
				// "g" resource added as the third entry becomes "resg2".
				c_obj.name = "res" + c_obj.GetComponent<DrawableItemScript>().m_resSceneIndex + m_resList.Count;
				if(itemInfo.m_resSceneIndex == "g" || itemInfo.m_resSceneIndex == "f")
				{
					SpriteRenderer buildingSR = c_obj.GetComponent<SpriteRenderer>();
					if(buildingSR)
					{
						m_tiledWdith = buildingSR.bounds.size.x - 0.001f;
						m_tiledHeight = m_tiledWdith;
						pixcelScale = c_obj.transform.localScale.x;
					}
				}
			}

			m_resList.Add(c_obj);
			return m_resList.Count - 1;
		}
		return -1;
	}
	/// <summary>
	/// Returns the cached resource when the lid is already registered. Otherwise it asks
	/// m_resManager to create one and registers it. A failed creation is returned as is and is not
	/// added.
	/// </summary>
	public GameObject getOrAddResByLid(string c_lid)
	{
		int id = isResAddedByLid(c_lid);
		if(id >= 0)
		{
			return m_resList[id];
		}
		GameObject obj = m_resManager.makeObjectByLid(c_lid);
		if (obj)
		{
			addToRes(obj);
		}
		return obj;
	}
	/// <summary>
	/// Raycasts the mouse position against c_obj's GraphicRaycaster and counts the hits, excluding
	/// those named UIButtonCon or UIButtonConImage. It returns true when any other UI element lies
	/// under the pointer. m_eventSys must hold an EventSystem and c_obj a GraphicRaycaster.
	/// </summary>
	private bool CheckGuiRaycastObjects(GameObject c_obj)
	{
		PointerEventData eventData = new PointerEventData(m_eventSys.GetComponent<EventSystem>());
		eventData.pressPosition = Input.mousePosition;
		eventData.position = Input.mousePosition;
 
		List<RaycastResult> list = new List<RaycastResult>();
		c_obj.GetComponent<GraphicRaycaster>().Raycast(eventData, list);
		int count = list.Count;
		foreach(RaycastResult result in list)
		{
			if(result.gameObject.name == "UIButtonCon")
			{
				count--;
			}
			if(result.gameObject.name == "UIButtonConImage")
			{
				count--;
			}
		}
		return count > 0 ;

	}
    /// <summary>
    /// Splits seconds into minutes and seconds without zero padding, so 125 becomes "2:5".
    /// </summary>
    public string formatTime(int c_time)
    {
        return (c_time / 60) + ":" + (c_time%60);
    }
    /// <summary>
    /// Looks for an existing Photon room named after the scene ID. If none is found it creates one
    /// for up to 10 players and sets client mode 0. Otherwise it joins the room and sets mode 1.
    /// The mode is written on the AutoMapShowScript of the object named MapEditor, not necessarily
    /// this instance.
    /// </summary>
    public void joinRoom()
    {
        RoomInfo[] list = PhotonNetwork.GetRoomList();
        int isRoomHave = 0;
        foreach (RoomInfo v in list)
        {
            if (v.Name == getSceneID())
            {
                isRoomHave = 1;
            }
        }
        if (isRoomHave == 0)
        {

            PhotonNetwork.CreateRoom(getSceneID(), new RoomOptions() { maxPlayers = 10 }, null);
            GDataClassScript.Instance.showMsg("create room");
			if(GameObject.Find("MapEditor"))
			{
				GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_clientMode = 0;
			}
        }
        else
        {
            PhotonNetwork.JoinRoom(getSceneID());
            GDataClassScript.Instance.showMsg("join room");
			if(GameObject.Find("MapEditor"))
			{
				GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_clientMode = 1;
			}
        }
    }
    /// <summary>
    /// With autoCleanUpPlayerObjects off, Photon does not destroy a player's networked objects when
    /// that player leaves the room.
    /// </summary>
    public void OnConnectedToMaster()
    {
        PhotonNetwork.JoinLobby();
        PhotonNetwork.autoCleanUpPlayerObjects = false;
    }

    /// <summary>
    /// After logging the player list, has the local player's PlayerScript send its image-update RPC
    /// again whenever someone joins.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("OnPhotonPlayerConnected");
        foreach (var info in PhotonNetwork.playerList)
        {
            Debug.Log("player: " + info.NickName + "[" + info.ID + "]");
        }
        AutoMapShowScript autoMapShow = this;
        if (autoMapShow && autoMapShow.m_player)
        {
            autoMapShow.m_player.GetComponent<PlayerScript>().sendUpdateImageRPCMessage();
        }
    }
    /// <summary>
    /// Calls joinRoom by name after a 0.1 second delay, so the room list is read after the lobby
    /// join has been reported.
    /// </summary>
    public void OnJoinedLobby()
    {
        Invoke("joinRoom", 0.1f);
    }
    /// <summary>
    /// Loads the map for the room. When a file exists at m_folder plus the scene ID, it is loaded
    /// and the command is read from the SceneInfo object, falling back to DefSceneInfo. With no
    /// such object the command stays empty and editor mode is entered. When no file exists, the map
    /// is requested over the network instead.
    /// </summary>
    public void OnJoinedRoom()
    {
        GDataClassScript.Instance.getItemListFormPhoton();

        Debug.Log("OnJoinedRoom() called by PUN: " + PhotonNetwork.room.name);
        string scenePath = m_folder + getSceneID();
        if (File.Exists(scenePath))
        {
            loadFormPath(scenePath, false);
            
            string command = string.Empty;
            GameObject objInfo = GameObject.Find("SceneInfo");
            if (objInfo == null)
            {
                objInfo = GameObject.Find("DefSceneInfo");
            }
            if(objInfo)
            {
                SceneLoadConfigScript sceneConfig = objInfo.GetComponent<SceneLoadConfigScript>();
                command = sceneConfig.m_command;
            }
            if (command == "gameMode" || command == "photonGameMode")
            {
                // Marks every cell pending so the following passes consider all of them. Each pass
                // clears the cells it handles.
                for (int k = 0; k < m_layerCount; k++)
                {
                    for (int j = 0; j < m_height; j++)
                    {
                        for (int i = 0; i < m_width; i++)
                        {
                            m_layerUseArray[k, i, j] = true;
                        }
                    }

                }
                Time.timeScale = 1;
                // The order matters. Non-ground objects are placed map-wide first, then the camera
                // window is resolved by the tiling test, and boxes are built before game mode
                // starts. Ground cells outside the window stay pending.
                updateObjArrayDontTiled();
                updateObjArray();
                makeBox();
                gotoGameMode();
            }
            else
            {
                gotoEditorMode();
            }
            Debug.Log("mul player: loc load");
        }
        else
        {
            PhotonNetwork.getmap(GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().getSceneID(), "run");
            Debug.Log("mul player: net load");
        }
        // m_resManager is looked up only after loading, so the code above depends on it having
        // been set before.
        if (m_resManager == null)
        {
            m_resManager = gameObject.GetComponent<ResManagerScript>();
        }
    }

    public void OnCustomAuthenticationFailed(string debugMessage)
    {
        Debug.Log("OnCustomAuthenticationFailed: " + debugMessage);
    }
    public void OnLeaveRoom()
    {
    }
    /// <summary>
    /// Makes up to 100 random tries at row m_height-5 to find an "f" tile. The integer Random.Range
    /// excludes its upper bound, so x runs from 1 to m_width-2. On a hit it places the theme's cave
    /// at the tile's horizontal centre and bottom edge at depth 14, then points the camera at it.
    /// After 100 misses nothing is placed.
    /// </summary>
    void loadNextScene()
    {

        int retryTimes = 0;
        while(retryTimes++ < 100)
        {
            int x = UnityEngine.Random.Range(1, m_width - 1);
            int y = m_height - 5;
            DrawableItemScript info = getTiledInfo(x, y);
            if(info && info.m_resSceneIndex == "f")
            {
                GameObject obj = m_resManager.makeObjectByLid(m_resManager.getLidByTheme(m_mapTheme, "cave", m_mapColor));
                obj.transform.position = new Vector3(x * m_tiledWdith + m_tiledWdith/2, y* m_tiledHeight, 14);
                DrawableItemScript caveInfo = obj.GetComponent<DrawableItemScript>();
                caveInfo.m_sceneMode = m_mode;
                Camera.main.GetComponent<CameraConMainScript>().setOtherTarget(obj, 1);
                
                break;
            }
        }
    }
	/// <summary>
	/// Like loadNextScene, but it searches inside the enemy manager's area, keeping two tiles from
	/// its start edges and four from its far edges. It needs a tile whose scene index equals
	/// c_index, and places the object at the tile centre before showing it. After 100 misses
	/// nothing is placed.
	/// </summary>
	public void putToTiled(string c_index, string c_lid, EnemyManagerScript c_emInfo)
	{
		int retryTimes = 0;
		while(retryTimes++ < 100)
		{
			int x = UnityEngine.Random.Range(c_emInfo.m_sx + 2, c_emInfo.m_sx + c_emInfo.m_w - 4);
			int y = UnityEngine.Random.Range(c_emInfo.m_sy + 2, c_emInfo.m_sy + c_emInfo.m_h - 4);
			DrawableItemScript info = getTiledInfo(x, y);
			if(info && info.m_resSceneIndex == c_index)
			{
				GameObject obj = m_resManager.makeObjectByLid(c_lid);
				obj.transform.position = new Vector3(x * m_tiledWdith + m_tiledWdith/2, y* m_tiledHeight + m_tiledHeight/2, 14);
                DrawableItemScript itemInfo = obj.GetComponent<DrawableItemScript>();
				itemInfo.showThis();
				itemInfo.m_sceneMode = m_mode;
				Camera.main.GetComponent<CameraConMainScript>().setOtherTarget(obj, 1);

				break;
			}
		}
	}
    /// <summary>
    /// Schedules loadNextScene by name to run 1.9 seconds later.
    /// </summary>
    public void onClear()
    {
        {
            Invoke("loadNextScene", 1.9f);
        }
    }
    /// <summary>
    /// Sets m_wait on the MapEditor object's script, and does nothing when no such object exists.
    /// </summary>
    public static void waitTime(int c_time)
    {
        GameObject map = GameObject.Find("MapEditor");
        if (map)
        {
            map.GetComponent<AutoMapShowScript>().m_wait = c_time;
        }
    }
}
