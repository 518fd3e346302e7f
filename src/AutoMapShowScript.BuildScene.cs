/*
 * Generates one room of a tiled map inside a block of a larger grid, and also handles player
 * messaging, top-menu layout, button wiring and camera zoom for the same component. buildScene
 * designs a quarter of the room as strings in a grid and mirrors it into four quadrants. It writes
 * the result through putItemAt and m_layerArray, then cuts corridors toward neighbouring blocks
 * whose map type is above 0. It then places ground marks, items and enemies, and for types 5 and 2
 * a wave manager object. sendMsgToThisPlayer always stores the message and bumps a counter, and
 * only when pushing is enabled does it check the last push time in a LeanCloud PlayerInfo record
 * asynchronously.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using LeanCloud;

public partial class AutoMapShowScript : MonoBehaviour {

	/// <summary>
	/// Builds the room for grid block (c_x, c_y), each block spanning c_mapWidth by c_mapHeight
	/// tiles. l_w and l_h are half the room size: only the quadrant l_wtArray[0..l_w, 0..l_h] is
	/// designed and then mirrored, so the room is always 2*l_w by 2*l_h and symmetric. c_type
	/// selects the size range, decorations, exit doors, contents and enemies. Random.Range on ints
	/// excludes its upper bound throughout.
	/// </summary>
	public void buildScene(int c_x,int c_y,int c_mapWidth,int c_mapHeight,int c_type)
	{
		
		int l_w = UnityEngine.Random.Range(6, c_mapWidth / 2);
		int l_h = UnityEngine.Random.Range(4, c_mapHeight / 2);

		// Types 6 and 1 get smaller rooms. Example with both map sizes 30: here l_w is 7..9 and
		// l_h is 6..9, while the other branch gives l_w 11..14 and l_h 10..14, so the room is
		// 22..28 by 20..28 tiles.
		if(c_type == 6 || c_type == 1)
		{
			l_w = UnityEngine.Random.Range(c_mapWidth / 4,c_mapWidth / 3);
			l_h = UnityEngine.Random.Range(c_mapWidth / 5, c_mapHeight / 3);
		}
		else
		{
			l_w = UnityEngine.Random.Range(c_mapWidth / 2 - 4,c_mapWidth / 2);
			l_h = UnityEngine.Random.Range(c_mapWidth / 2 - 5, c_mapHeight / 2);
		}
		Debug.Log("type:" + c_type + " " + c_x + " " + c_y);
		// Indexed [x, y], with x across the width and y upward. Cells never assigned stay null,
		// and every later test compares against "wt", so a null cell counts as non-"wt".
		string[,] l_wtArray = new string[l_w * 2, l_h * 2];

		// Centres the room in its block. Example: c_x = 1, width 30, l_w = 12 gives 30 + (30 - 24)
		// / 2 = 33, leaving three tiles on each side for corridors.
		int b_x = c_x * c_mapWidth + (c_mapWidth - l_w * 2) / 2;
		int b_y = c_y * c_mapHeight + (c_mapHeight - l_h * 2) / 2;

		int g_wLeftSpace = l_w;
		int g_hLeftSpace = l_h;

		getOrAddResByLid(m_resManager.getLidByTheme(m_mapTheme,"wt",m_mapColor));
		
		//画地基 左边墙
		for(int i = 0;i < l_w;i ++)
		{
			// Row 0 and column 0 of the quadrant become the border, and after mirroring they form
			// all four edges of the room.
			l_wtArray[i,0] = "wt";
		}
		for(int j = 0;j < l_h;j ++)
		{
			l_wtArray[0,j] = "wt";
		}

		g_wLeftSpace -= 2;
		g_hLeftSpace -= 2;

		//画此行草地
		for(int i = 1;i < l_w;i++)
		{
			// The strips at x = 1 and y = 1 get "gr" starting from index 1, so the border corner
			// stays "wt".
			l_wtArray[i,1] = "gr";
		}

		//画此行草地
		for(int j = 1;j < l_h;j++)
		{
			l_wtArray[1,j] = "gr";
		}

		//每隔给个箱子
		for(int i =0;i < 4;i++)
		{
			// Four draws place up to four "ck" cells on y = 1. Repeated draws hit the same cell,
			// and the range stops before l_w - 1.
			l_wtArray[UnityEngine.Random.Range(1, l_w - 1),1] = "ck";
		}

		int l_tw = 0;
		int l_th = 0;
		int null_w = 0;
		int null_h = 0;
		int n_type = 0;

		string l_wtType;

		//左上角
		if(l_w > 5 && l_h > 5)
		{
			n_type =1;
			l_wtType = "wt";
			// Values 1 and 3 give "t" and values 2 and 4 give "wt", so the two types have equal
			// odds.
			n_type = UnityEngine.Random.Range(1,5);
			if(n_type == 1)
			{
				l_wtType = "t";
			}
			if(n_type == 2)
			{
				l_wtType = "wt";
			}
			if(n_type == 3)
			{
				l_wtType = "t";
			}
			if(n_type == 4)
			{
				l_wtType = "wt";
			}
			// l_tw and null_w always hold the same offset, so the block starts on the diagonal.
			// null_h (1..4) is its extent along the first array index and l_th (1..3) its extent
			// along the second.
			l_tw = 1 ;
			
			null_w = l_tw;
			null_h = UnityEngine.Random.Range(1,5);
			l_th = UnityEngine.Random.Range(1,4);
			
			if(l_w > 8 && l_h > 8 && l_wtType != "t")
			{
				// In rooms larger than 8 by 8 with a "wt" block, the offset becomes 0 with odds
				// 1/6 and 5 otherwise, because every draw of 1..5 is forced to 5.
				l_tw = UnityEngine.Random.Range(0,6);
				if(l_tw >= 1 && l_tw <= 5) {l_tw = 5;}
				null_w = l_tw;
				null_h = UnityEngine.Random.Range(1,5);
				l_th = UnityEngine.Random.Range(1,4);
			}
			// The block is drawn only if it fits the remaining space. Example: offset 5, null_h 3,
			// l_th 2, with l_w = l_h = 12, gives 10 - 8 = 2 and 10 - 7 = 3, both >= 0, so cells
			// [5..7, 5..6] are filled.
			if(g_wLeftSpace - (l_tw + null_h) >= 0 && g_hLeftSpace - (null_w + l_th) >= 0)
			{
				for(int j =l_tw;j < l_tw + null_h;j++)
				{
					for(int i = null_w;i < null_w + l_th;i++)
					{
						l_wtArray[j,i] = l_wtType;
					}
				}
				//左上角两块地种起来
				if(l_tw == 1 && null_w == 1 && l_wtType != "t")
				{
					// With offset 1 the transposed block is filled as well, so the shape appears
					// on both sides of the diagonal.
					for(int i = null_w;i < null_w + l_th;i++)
					{
						for(int j = l_tw;j < l_tw + null_h;j++)
						{
							l_wtArray[i,j] = l_wtType;
						}
					}
				}
				// The remaining space is now measured from the block's far edge. The example above
				// leaves 12 - 8 = 4 and 12 - 7 = 5.
				g_wLeftSpace = l_w - (l_tw + null_h);
				g_hLeftSpace = l_h - (null_w + l_th);
			}
			
		}

		//右下方放火把
		if(l_w > 6 && l_h > 6 && g_wLeftSpace > 3 && g_hLeftSpace > 3)
		{
			// The torch goes one cell diagonally past the block's far corner. The example above
			// puts it at [9, 8].
			l_tw += null_h;
			null_w += l_th;
			
			l_wtArray[l_tw + 1,null_w + 1] = "l";
			
			g_wLeftSpace--;
			g_hLeftSpace--;
		}
		
		//左下角跑火障
		if(c_type != 100 && c_type != 600 && c_type != 1 && c_type != 2 && g_wLeftSpace > 4 && g_hLeftSpace > 4)
		{
			// Range(1, 2) can only return 1, so once the type and space tests pass, a patch is
			// always drawn. Its tile has equal odds of being "wt", "gr", "ck" or "t", and type 6
			// overrides it with "res".
			n_type = UnityEngine.Random.Range(1,2);
			if(n_type == 1)
			{
				n_type = UnityEngine.Random.Range(1,5);
				l_wtType = "gr";
				if(n_type == 1)
				{
					l_wtType = "wt";
				}
				if(n_type == 2)
				{
					l_wtType = "gr";
				}
				if(n_type == 3)
				{
					l_wtType = "ck";
				}
				if(n_type == 4)
				{
					l_wtType = "t";
				}
				
				if(c_type == 6) l_wtType = "res";
				
				null_h = UnityEngine.Random.Range(1,3);
				null_w = UnityEngine.Random.Range(1,3);
				
				// Fills a patch of 1..2 by 1..2 cells at the quadrant's inner corner. After
				// mirroring, the four copies meet at the room centre as a block of up to 4 by 4;
				// for example, null_h = null_w = 2 fills [l_w-2..l_w-1, l_h-2..l_h-1].
				for(int i =0;i  < null_h;i ++)
				{
					for(int j = 0;j < null_w;j++)
					{
						l_wtArray[l_w - i - 1,l_h - j - 1] = l_wtType;
					}
				}
			}
		}
		
		//全部涂为围墙
		for(int i = 0;i < c_mapWidth;i ++)
		{
			// Sets the whole block, corridor margins included, to -100 on the "wt" layer. The pass
			// below resets to -1 the cells where the room has no "wt".
			for(int j = 0;j < c_mapHeight;j ++)
			{
				m_layerArray[getResLayerByIndex("wt"),c_x * c_mapWidth + i,c_y * c_mapHeight + j] = -100;
			}
		}

		//根据已有绘制空洞
		for (int i = 0; i < l_w; i++)
		{
			for (int j = 0; j < l_h; j++)
			{
				// Copies each quadrant cell into the other three quadrants. Example with l_w = 3
				// and l_h = 2: cell [0, 1] is copied to [0, 2], [5, 1] and [5, 2].
				l_wtArray[i, l_h * 2 - j - 1] = l_wtArray[i, j];
				l_wtArray[l_w * 2 - i - 1, j] = l_wtArray[i, j];
				l_wtArray[l_w * 2 - i - 1, l_h * 2 - j - 1] = l_wtArray[i, j];
				
			}
		}
		// Because g_enterHeight equals g_wallHeight, "wt" tiles keep their row while all other
		// content is placed two rows lower. The exit code uses the same offset.
		int g_wallHeight = 2;

		int g_enterHeight = g_wallHeight;
		
		//地图根据地形重排
		for (int i = 0; i < l_w * 2; i++)
		{
			for (int j = l_h * 2 - 1; j >= 0 ; j--)
			{
				if (l_wtArray[i, j] == "wt")
				{
					putItemAt(b_x + i, b_y + j + g_wallHeight - g_enterHeight, l_wtArray[i, j],0);
					
					// A "wt" with a non-"wt" cell below it gets two "wf" tiles stacked directly
					// underneath, at rows j-2 and j-1.
					if (j -1 >= 0 && l_wtArray[i, j - 1] != "wt")
					{
						for (int k = 0; k <  g_wallHeight; k++)
						{
							putItemAt(b_x + i, b_y + j + k - g_enterHeight, "wf",0);
						}
					}

					// For a bottom-row "wt" with an open cell above, the layer cell just below the
					// room returns from -1 to -100.
					if (j == 0 && l_wtArray[i,j + 1] != "wt" && m_layerArray[getResLayerByIndex("wt"),b_x + i, b_y + j - 1] == -1)
					{
						m_layerArray[getResLayerByIndex("wt"),b_x + i,b_y + j - 1] = -100;
					}
				}
				else
				{
					// An open cell clears the -100 mark both at its own row and two rows lower,
					// matching where its content is drawn.
					if (m_layerArray[getResLayerByIndex("wt"), b_x + i,b_y + j] == -100)
					{
						m_layerArray[getResLayerByIndex("wt"), b_x + i, b_y + j] = -1;
					}
					if (m_layerArray[getResLayerByIndex("wt"), b_x + i,b_y + j - g_enterHeight] == -100)
					{
						m_layerArray[getResLayerByIndex("wt"), b_x + i, b_y + j - g_enterHeight] = -1;
					}
				}
			}
		}

		//填充内容
		for (int i = 0; i < l_w * 2; i++)
		{
			for (int j = 0; j < l_h * 2; j++)
			{
				
				// Cells in the lowest three rows, and cells one or two rows above a "wt", receive
				// no content.
				if (j < g_wallHeight + 1 && l_wtArray[i,j] != "switch")
				{
					continue;
				}
				if (g_wallHeight > 0 && j-1 >= 0 && l_wtArray[i, j-1] == "wt") continue;
				if (g_wallHeight > 1 && j - 2 >= 0 && l_wtArray[i, j - 2] == "wt") continue;

				if (l_wtArray[i, j] != "wt")
				{
					// "res" and "ck" are placed with last argument 2 and all other tiles with 0.
					// Every non-"t" tile also gets an "f" with 2 when the two cells below it are
					// not "wt".
					if (l_wtArray[i, j] == "res" || l_wtArray[i, j] == "ck")
					{
						putItemAt(b_x + i, b_y + j - g_enterHeight, l_wtArray[i, j],2);
					}
					else	
					{
						putItemAt(b_x + i, b_y + j - g_enterHeight, l_wtArray[i, j],0);
					}
					
					if (g_wallHeight == 1 && j-1 >= 0 && l_wtArray[i, j-1] != "wt" && l_wtArray[i, j] != "t")
					{
						putItemAt(b_x + i, b_y + j - g_enterHeight, "f",2);
					}

					if (g_wallHeight == 2 && j-1 >= 0 && l_wtArray[i, j-1] != "wt" && j - 2 >= 0 && l_wtArray[i, j - 2] != "wt" && l_wtArray[i, j] != "t")
					{
						putItemAt(b_x + i, b_y + j - g_enterHeight, "f",2);
					}
				}
				
			}
		}
		
		//左右出口
		if (getMapType(c_x + 1,c_y) > 0)
		{
			// When the block to the right is occupied, a doorway is opened at rows b_y + l_h - 2
			// and b_y + l_h - 1. "gr" is cleared just inside the edge, and the edge cells get
			// "switch" for types 5 and 2 and "f" otherwise.
			m_layerArray[getResLayerByIndex("gr"),b_x + l_w * 2 - 2, b_y + l_h + 1 - g_enterHeight] = -1;
			m_layerArray[getResLayerByIndex("gr"), b_x + l_w * 2 - 2, b_y + l_h - g_enterHeight] = -1;
			if (c_type == 5 || c_type == 2)
			{
				putItemAt(b_x + l_w * 2 - 1, b_y + l_h + 1 - g_enterHeight, "switch", 0);
				putItemAt(b_x + l_w * 2 - 1, b_y + l_h - g_enterHeight, "switch", 0);
			}
			else
			{
				putItemAt(b_x + l_w * 2 - 1, b_y + l_h + 1 - g_enterHeight, "f", 0);
				putItemAt(b_x + l_w * 2 - 1, b_y + l_h - g_enterHeight, "f", 0);
			}

			// Builds a corridor of (c_mapWidth - 2*l_w)/2 + 1 columns. Relative to b_y it has "wt"
			// at l_h - 3, floor at l_h - 2 and l_h - 1, "wf" at l_h and l_h + 1, and "wt" at l_h +
			// 2. Example: width 30, l_w = 12, c_x = 1 runs from x = 56 to 59, the block's last
			// column.
			for (int i = 0; i < (c_mapWidth - l_w * 2) / 2 + 1; i++)
			{
				putItemAt(b_x + l_w * 2 - 1 + i, b_y + l_h + g_wallHeight + 2 - g_enterHeight, "wt", 0);
				for (int k = 0; k < g_wallHeight; k++)
				{
					putItemAt(b_x + l_w * 2 - 1 + i, b_y + l_h + k+2 - g_enterHeight, "wf", 0);
				}
				
				// The first column keeps the doorway tiles set above, so floor is added only from
				// the second column on.
				if (i > 0)
				{
					putItemAt(b_x + l_w * 2 - 1 + i, b_y + l_h + 1 - g_enterHeight, "f", 0);
					putItemAt(b_x + l_w * 2 - 1 + i, b_y + l_h - g_enterHeight, "f", 0);
				}
				
				putItemAt(b_x + l_w * 2 - 1 + i, b_y + l_h - 1 - g_enterHeight, "wt", 0);
			}
		}

		if (getMapType(c_x - 1,c_y) > 0)
		{
			// Mirrors the right exit. The doorway is at column b_x, and the corridor runs left to
			// b_x minus (c_mapWidth - 2*l_w)/2, which is 33 - 3 = 30 in the example, the block's
			// left edge.
			m_layerArray[getResLayerByIndex("gr"), b_x + 1, b_y + l_h + 1 - g_enterHeight] = -1;
			m_layerArray[getResLayerByIndex("gr"), b_x + 1, b_y + l_h - g_enterHeight] = -1;
			if (c_type == 5 || c_type == 2)
			{
				putItemAt(b_x, b_y + l_h + 1 - g_enterHeight, "switch", 0);
				putItemAt(b_x, b_y + l_h - g_enterHeight, "switch", 0);
			}
			else
			{
				putItemAt(b_x, b_y + l_h + 1 - g_enterHeight, "f", 0);
				putItemAt(b_x, b_y + l_h - g_enterHeight, "f", 0);
			}

			for (int i = 0; i < (c_mapWidth - l_w * 2) / 2 + 1; i++)
			{
				putItemAt(b_x - i, b_y + l_h + g_wallHeight + 2 - g_enterHeight, "wt", 0);
				for (int k = 0; k < g_wallHeight; k++)
				{
					putItemAt(b_x - i, b_y + l_h + k+2 - g_enterHeight, "wf", 0);
				}
				
				if (i > 0)
				{
					putItemAt(b_x - i, b_y + l_h + 1 - g_enterHeight, "f", 0);
					putItemAt(b_x - i, b_y + l_h - g_enterHeight, "f", 0);
				}
				
				putItemAt(b_x - i, b_y + l_h - 1 - g_enterHeight, "wt", 0);
			}
		}

		if (getMapType(c_x,c_y - 1) > 0)
		{
			//地板-1换为-2 enter+x, -e+1，等于改为-1 enter+x
			int enterCeoff = 0;
			// enterCeoff stays 0 because g_wallHeight is 2. On centre columns l_w - 1 and l_w, the
			// doorway therefore clears "gr" at b_y + 1, puts "f" at b_y, and puts "switch" or "f"
			// at b_y - 1.
			if (g_wallHeight == 1) enterCeoff = 1;

			m_layerArray[getResLayerByIndex("gr"), b_x + l_w - 1, b_y - g_enterHeight + 3 - enterCeoff] = -1;
			m_layerArray[getResLayerByIndex("gr"), b_x + l_w, b_y - g_enterHeight + 3-enterCeoff] = -1;
			if (c_type == 5 || c_type == 2)
			{
				putItemAt(b_x + l_w - 1, b_y - g_enterHeight + 2-enterCeoff, "f", 0);
				putItemAt(b_x + l_w, b_y - g_enterHeight + 2-enterCeoff, "f", 0);

				putItemAt(b_x + l_w - 1, b_y - g_enterHeight + 1 - enterCeoff, "switch", 0);
				putItemAt(b_x + l_w, b_y - g_enterHeight + 1 - enterCeoff, "switch", 0);
			}
			else
			{
				putItemAt(b_x + l_w - 1, b_y - g_enterHeight + 2-enterCeoff, "f", 0);
				putItemAt(b_x + l_w, b_y - g_enterHeight + 2-enterCeoff, "f", 0);
				putItemAt(b_x + l_w - 1, b_y - g_enterHeight + 1-enterCeoff, "f", 0);
				putItemAt(b_x + l_w, b_y - g_enterHeight + 1-enterCeoff, "f", 0);
			}

			// The downward corridor has side "wt" columns at l_w - 2 and l_w + 1 from row b_y - 1
			// down through (c_mapHeight - 2*l_h)/2 + 1 rows. Floor lies between them from the
			// second row on.
			for (int i = 0; i < (c_mapHeight - l_h * 2) / 2 + 1 ; i ++)
			{
				//左上
				putItemAt(b_x + l_w - 2, b_y - i - g_enterHeight + 1-enterCeoff, "wt", 0);
				//右上
				putItemAt(b_x + l_w + 1, b_y - i - g_enterHeight + 1-enterCeoff, "wt", 0);
				if (i > 0)
				{
					//左下
					putItemAt(b_x + l_w - 1, b_y - i - g_enterHeight + 1-enterCeoff, "f", 0);
					//右下
					putItemAt(b_x + l_w, b_y - i - g_enterHeight + 1-enterCeoff, "f", 0);	
				}
			}
		}

		if (getMapType(c_x,c_y + 1) > 0)
		{
			// The top doorway sits on row b_y + 2*l_h - 3, the room's top row shifted down by
			// g_enterHeight. Centre-column floor then rises from b_y + 2*l_h - 2, with side "wt"
			// columns from the second corridor row on.
			m_layerArray[getResLayerByIndex("gr"), b_x + l_w - 1, b_y + l_h * 2 - g_enterHeight - 1] = -1;
			m_layerArray[getResLayerByIndex("gr"), b_x + l_w, b_y + l_h * 2 - g_enterHeight - 1] = -1;
			if (c_type == 5 || c_type == 2)
			{
				putItemAt(b_x + l_w - 1, b_y + l_h * 2 - g_enterHeight - 1, "switch", 0);
				putItemAt(b_x + l_w, b_y + l_h * 2 - g_enterHeight - 1, "switch", 0);
			}
			else
			{
				putItemAt(b_x + l_w - 1, b_y + l_h * 2 - g_enterHeight - 1, "f", 0);
				putItemAt(b_x + l_w, b_y + l_h * 2 - g_enterHeight - 1, "f", 0);
			}

			for (int i = 0; i < (c_mapHeight - l_h * 2) / 2 + 1 ; i ++)
			{
				putItemAt(b_x + l_w - 1, b_y + l_h * 2 + i - g_enterHeight, "f", 0);
				putItemAt(b_x + l_w, b_y + l_h * 2 + i - g_enterHeight, "f", 0);
				if (i > 0)
				{
					putItemAt(b_x + l_w - 2, b_y + l_h * 2 + i - g_enterHeight, "wt", 0);
					putItemAt(b_x + l_w + 1, b_y + l_h * 2 + i - g_enterHeight, "wt", 0);
				}
			}
		}

		
		//添加地面标记
		int m_findTmpWtLeft = -1;

		// Finds runs of "wt" cells whose tile below is not "wt". m_findTmpWtLeft holds a run's
		// first column, or -1 between runs. A run closes at the first non-matching cell or at the
		// last column, and one "la" goes under its midpoint on row j - 1.
		for (int j = 1; j < l_h * 2; j++)
		{
			for (int i = 0; i < l_w * 2; i++)
			{
				bool isWalkWt = false;
				if (m_layerArray[getResLayerByIndex("wt"), b_x + i, b_y + j] == getResIndexByIndex("wt") && getTiledID(getResLayerByIndex("wt"),b_x + i,b_y + j - 1) != getResIndexByIndex("wt"))
				{
					if (m_findTmpWtLeft == -1)
					{
						m_findTmpWtLeft = i;
					}
					isWalkWt = true;
				}
				
				//右侧是空，区间终结
				if (!isWalkWt || i == l_w * 2 - 1)
				{
					
					if (m_findTmpWtLeft > -1)
					{
						// An even width has no centre tile, so the mark goes at left + width/2 and
						// is shifted left by half a tile width. Example: a run starting at 4 and
						// closed at i = 8 puts the mark at 6, moved half a tile toward 5. A run
						// closed at i = 7 puts the mark at 5 with no shift.
						if (i != m_findTmpWtLeft && (i - m_findTmpWtLeft) % 2 == 0)
						{
							putItemAt(b_x + (i - m_findTmpWtLeft) / 2 + m_findTmpWtLeft, b_y + j - 1,"la",0);
							configSet(getResLayerByIndex("la"),b_x + (i - m_findTmpWtLeft) / 2 + m_findTmpWtLeft, b_y + j - 1,"posAddrX",(m_tiledWdith / 2.0f * (-1.0f)).ToString());
						}
						else
						{
							putItemAt(b_x + (i - m_findTmpWtLeft) / 2 + m_findTmpWtLeft, b_y + j - 1,"la",0);
						}
						
						m_findTmpWtLeft = -1;
					}
				}
				
			}
		}
		
		if (c_type != 6)
		{
			//随机几个位置摆放物品
			for (int i = 0; i < 8; i++)
			{
				// Makes eight tries at random inner cells. "res" is placed only where the "f"
				// layer already holds the "f" index, so a missed try adds nothing. The y range
				// stops g_wallHeight rows short of the top.
				int random_x = UnityEngine.Random.Range(1, l_w * 2 - 1);
				int random_y = UnityEngine.Random.Range(1, l_h * 2 - 1 - g_wallHeight);
				if (m_layerArray[getResLayerByIndex("f"), b_x + random_x, b_y + random_y] == getResIndexByIndex("f"))
				{
					putItemAt(b_x + random_x, b_y + random_y,"res",2);
				}
			}
		}
		else
		{
			// Type 6 gets "shopDesk" and "b_reward" four columns apart around the centre instead
			// of random items.
			putItemAt(b_x + l_w - 2, b_y + l_h - 1, "shopDesk",0);
			putItemAt(b_x + l_w + 2, b_y + l_h - 1, "b_reward",0);
		}
		
		if (c_type == 1)
		{
			putItemAt(b_x + l_w, b_y + l_h, "player",0);
		}

		//添加敌兵
		int enemy_k = 0;
		// Types other than 5, 2 and 1 get exactly eight tries, counted by enemy_k. A try adds an
		// enemy only on a tile whose m_resSceneIndex is "f", and only the first try can produce
		// "flyE".
		while(c_type != 5 && c_type != 2 &&  c_type != 1 && enemy_k++ < 8)
		{
			int random_x_e = UnityEngine.Random.Range(1, l_w * 2 - 1);
			int random_y_e = UnityEngine.Random.Range(1, l_h * 2 - 1);
			
			DrawableItemScript l_tmpInfo = getTiledInfo(b_x + random_x_e,b_y + random_y_e);
			if (l_tmpInfo && l_tmpInfo.m_resSceneIndex == "f")
			{
				if(enemy_k == 1)
				{
					putItemAt(b_x + random_x_e, b_y + random_y_e, "flyE",1);
				}
				else
				{
					putItemAt(b_x + random_x_e, b_y + random_y_e, "e",2);
				}
			}
		}

		// Types 5 and 2 instead get an EnemyManagerScript on a new object at the room centre in
		// world units: (b_x + l_w) tile widths across and (b_y + l_h) tile heights up.
		if (c_type == 5 || c_type == 2)
		{
			//Instantiate 一个对象用来檫关
			GameObject tmpEnterObj = new GameObject();
			tmpEnterObj.name = "enemyManager_x" + c_x + "_y" + c_y;
			tmpEnterObj.layer = LayerMask.NameToLayer("reward");
			tmpEnterObj.transform.position = new Vector3((float)b_x * m_tiledWdith + l_w * m_tiledWdith,(float)b_y * m_tiledHeight + l_h * m_tiledHeight,0);

			EnemyManagerScript tmpEnterScript = tmpEnterObj.AddComponent<EnemyManagerScript>() as EnemyManagerScript;

			if (tmpEnterScript != null)
			{
				tmpEnterScript.m_enterA = tmpEnterObj.AddComponent<ObjEnterScript>();
				tmpEnterScript.m_enterA.m_actionMode = 1;
				tmpEnterScript.m_enterA.m_objAShowEffect = Resources.Load("effect/showEffect/effectPre") as GameObject;//effectPre为设置的prefab的名称
				tmpEnterScript.m_enterA.m_objBShowEffect = Resources.Load("effect/showEffect/effectPre") as GameObject;//effectPre为设置的prefab的名称
				tmpEnterScript.m_enterA.m_objCShowEffect = Resources.Load("effect/showEffect/effectPre") as GameObject;//effectPre为设置的prefab的名称
				tmpEnterScript.m_enterA.m_objASetTarget = false;
				tmpEnterScript.m_timeScaleWhenClear = false;
				tmpEnterScript.m_lockScreen = false;

				ResManagerScript l_resManager = m_resManager;	
				
				string lid = "e";
				// For the first wave of m_enterA, Range(1, 10) yields 1..9, so "moveE" has odds
				// 4/9 and "e" 5/9, each with count 4 and time 30. If no lid exists for the scene
				// depth, the wave stays unset.
				int randomETypeInt = UnityEngine.Random.Range(1,10);

				if(randomETypeInt < 5) lid = "moveE";
				
				string tmpLid = l_resManager.getLidByThemeAndLevelRandom("sfGame",lid,GDataClassScript.Instance.m_sceneDetph);
				
				if(tmpLid != null)
				{
					tmpEnterScript.m_enterA.m_objALid = tmpLid;

					tmpEnterScript.m_enterA.m_objACount = 4;
					if(lid == "e")
					{
						tmpEnterScript.m_enterA.m_objACount = 4;
						tmpEnterScript.m_enterA.m_objATime = 30;
					}
					if(lid == "moveE")
					{
						tmpEnterScript.m_enterA.m_objACount = 4;
						tmpEnterScript.m_enterA.m_objATime = 30;
					}
					if(lid == "boss")
					{
						tmpEnterScript.m_enterA.m_objACount = 1;
						tmpEnterScript.m_enterA.m_objATime = 30;
						tmpEnterScript.m_enterA.m_randomPos = false;
					}
				}

				//第二波怪
				lid = "e";
				// For the second wave, Range(1, 15) yields 1..14, giving "moveE" 4/14, "flyE" 5/14
				// and "e" 5/14. A "flyE" wave has count 1 and turns m_randomPos off.
				randomETypeInt = UnityEngine.Random.Range(1,15);

				if(randomETypeInt < 5)
				{
					lid = "moveE";
				}
				if(randomETypeInt >= 5 && randomETypeInt < 10)
				{
					lid = "flyE";
				}
				tmpLid = l_resManager.getLidByThemeAndLevelRandom("sfGame",lid,GDataClassScript.Instance.m_sceneDetph);
				
				if(tmpLid != null)
				{
					tmpEnterScript.m_enterA.m_objBLid = tmpLid;
					tmpEnterScript.m_enterA.m_objBCount = 4;
					if(lid == "e")
					{
						tmpEnterScript.m_enterA.m_objBCount = 4;
						tmpEnterScript.m_enterA.m_objBTime = 30;
					}
					if(lid == "moveE")
					{
						tmpEnterScript.m_enterA.m_objBCount = 4;
						tmpEnterScript.m_enterA.m_objBTime = 30;
					}
					if(lid == "boss")
					{
						tmpEnterScript.m_enterA.m_objBCount = 1;
						tmpEnterScript.m_enterA.m_objBTime = 30;
						tmpEnterScript.m_enterA.m_randomPos = false;
					}
					if(lid == "flyE")
					{
						tmpEnterScript.m_enterA.m_objBCount = 1;
						tmpEnterScript.m_enterA.m_objBTime = 30;
						tmpEnterScript.m_enterA.m_randomPos = false;
					}
				}
			
				if(c_type == 2)
				{
					// Type 2 adds a second ObjEnterScript with action mode 0. Its first wave is
					// "e" or "moveE" as above, replaced by "boss" (count 1, m_randomPos off) when
					// m_sceneDetph is even. Its second wave always requests a "flyE" lid with
					// count 1.
					tmpEnterScript.m_enterB = tmpEnterObj.AddComponent<ObjEnterScript>();
					tmpEnterScript.m_enterB.m_actionMode = 0;
					tmpEnterScript.m_enterB.m_objAShowEffect = Resources.Load("effect/showEffect/effectPre") as GameObject;//effectPre为设置的prefab的名称
					tmpEnterScript.m_enterB.m_objBShowEffect = Resources.Load("effect/showEffect/effectPre") as GameObject;//effectPre为设置的prefab的名称
					tmpEnterScript.m_enterB.m_objCShowEffect = Resources.Load("effect/showEffect/effectPre") as GameObject;//effectPre为设置的prefab的名称

					lid = "e";
					randomETypeInt = UnityEngine.Random.Range(1,10);

					if(randomETypeInt < 5) lid = "moveE";
					if(GDataClassScript.Instance.m_sceneDetph % 2 == 0)
					{
						lid = "boss";
					}
					tmpLid = l_resManager.getLidByThemeAndLevelRandom("sfGame",lid,GDataClassScript.Instance.m_sceneDetph);
					
					if(tmpLid != null)
					{
						tmpEnterScript.m_enterB.m_objALid = tmpLid;

						if(lid == "e")
						{
							tmpEnterScript.m_enterB.m_objACount = 4;
							tmpEnterScript.m_enterB.m_objATime = 30;
						}
						if(lid == "moveE")
						{
							tmpEnterScript.m_enterB.m_objACount = 4;
							tmpEnterScript.m_enterB.m_objATime = 30;
						}
						if(lid == "boss")
						{
							tmpEnterScript.m_enterB.m_objACount = 1;
							tmpEnterScript.m_enterB.m_objATime = 30;
							tmpEnterScript.m_enterB.m_randomPos = false;
						}
						if(lid == "flyE")
						{
							// This flyE branch writes to m_enterA, not m_enterB.
							tmpEnterScript.m_enterA.m_objBCount = 1;
							tmpEnterScript.m_enterA.m_objBTime = 30;
							tmpEnterScript.m_enterA.m_randomPos = false;
						}
					}

					lid = "flyE";
					tmpLid = l_resManager.getLidByThemeAndLevelRandom("sfGame","flyE",GDataClassScript.Instance.m_sceneDetph);
					
					if(tmpLid != null)
					{
						tmpEnterScript.m_enterB.m_objBLid = tmpLid;

						if(lid == "e")
						{
							tmpEnterScript.m_enterB.m_objBCount = 4;
							tmpEnterScript.m_enterB.m_objBTime = 30;
						}
						if(lid == "moveE")
						{
							tmpEnterScript.m_enterB.m_objBCount = 4;
							tmpEnterScript.m_enterB.m_objBTime = 30;
						}
						if(lid == "boss")
						{
							tmpEnterScript.m_enterB.m_objBCount = 1;
							tmpEnterScript.m_enterB.m_objBTime = 30;
							tmpEnterScript.m_enterB.m_randomPos = false;
						}
						if(lid == "flyE")
						{
							tmpEnterScript.m_enterB.m_objBCount = 1;
							tmpEnterScript.m_enterB.m_objBTime = 30;
							tmpEnterScript.m_enterB.m_randomPos = false;
						}
					}
				}

				if(c_type == 2)
				{
					// Type 2 rewards "lgrSceneDoor" and type 5 rewards "lgboxg". In both cases
					// there is one reward, shown as "put" onto an "f" tile.
					tmpEnterScript.m_rewardLid = "lgrSceneDoor";
				}
				else
				{
					tmpEnterScript.m_rewardLid = "lgboxg";
				}
				
				tmpEnterScript.m_rewardShowType = "put";
				tmpEnterScript.m_rewardCount = 1;
				tmpEnterScript.m_putToTiled = "f";
				// Stores the room rectangle in tiles: origin b_x, b_y and full size 2*l_w by
				// 2*l_h.
				tmpEnterScript.m_sx = b_x;
				tmpEnterScript.m_sy = b_y;
				tmpEnterScript.m_w = l_w * 2;
				tmpEnterScript.m_h = l_h * 2;

				//设置触发碰撞框
				BoxCollider2D p_tbox = tmpEnterObj.AddComponent<BoxCollider2D>() as BoxCollider2D;
			
				if (p_tbox != null)
				{
					p_tbox.isTrigger = true;
					// The trigger spans the room minus two tile columns and three tile rows, plus
					// 2 units, and sits 1.4 tile heights below the object. Example: l_w = l_h = 12
					// with tiles of size 1 gives 24 by 23 units. The start and end positions copy
					// its world bounds.
					p_tbox.size = new Vector2((l_w * 2.0f - 2.0f) * m_tiledWdith + 2,(l_h * 2.0f - 3.0f) * m_tiledHeight + 2);
					p_tbox.offset = new Vector2(0,-m_tiledHeight * 1.4f);

					tmpEnterScript.m_startPos.x = p_tbox.bounds.min.x;
					tmpEnterScript.m_startPos.y = p_tbox.bounds.min.y;
				
					tmpEnterScript.m_endPos.x = p_tbox.bounds.max.x;
					tmpEnterScript.m_endPos.y = p_tbox.bounds.max.y;
				}
			}
		}
	}
	
	//向玩家发送讯息
	public void sendMsgToThisPlayer(string c_str,string c_type, string c_event, bool c_push = false)
	{
		// The push path needs global push enabled, c_push set and m_userObjGeted true. The
		// lastPush lookup is asynchronous, so the saveMsg and updateUserValue calls below do not
		// wait for it.
		if(GDataClassScript.Instance.m_pushMsg && c_push && m_userObjGeted)
		{
			long nowTime = GDataClassScript.Instance.GetLongTime();
			double pushTime = 0;

			AVQuery<AVObject> query = new AVQuery<AVObject>("PlayerInfo")
				.WhereEqualTo("userid", m_userid)
				.WhereEqualTo("key", "lastPush");

			query.FindAsync().ContinueWith(infor => { 
				AVObject lastPushObj = null;

				// Only the first matching record is used. On a faulted query, pushTime stays 0 and
				// lastPushObj stays null, so the gap is measured from 0 and a new record is
				// created if the push goes ahead.
				if (!infor.IsFaulted)
				{
					foreach(AVObject tmpObj in infor.Result)
					{
						lastPushObj = tmpObj;

						pushTime = lastPushObj.Get<long>("value");
						break;
					}
				} 
				
				// Pushes only when the user's recvMsg is "yes" and nowTime, taken before the
				// query, exceeds the stored value by more than 3600 GetLongTime units. The new
				// time is then saved.
				if(m_userObj.Get<string>("recvMsg") == "yes" && nowTime - pushTime > 3600.0)
				{
					GDataClassScript.Instance.onPushMsg(c_str,m_userid);
					
					Debug.Log("push");
					if(lastPushObj == null)
					{
						lastPushObj = new AVObject("PlayerInfo");
						lastPushObj["userid"] = m_userid;
						lastPushObj["key"] = "lastPush";
					}
					
					if(lastPushObj != null)
					{
						lastPushObj["value"] = nowTime;
						lastPushObj.SaveAsync();
					}
				}
				else
				{
					Debug.Log("don't push");
				}
			});
		}
		
		GDataClassScript.Instance.saveMsg(m_userid,m_mapid,c_type,c_event,c_str);
		GDataClassScript.Instance.updateUserValue(m_userid,"msgCount",1);
	}

	/// <summary>
	/// Sizes the "mainMenus" bar to the screen width and to an item height of Screen.width / 18
	/// (integer division) plus 25, then anchors it. Example on 1080 by 1920: the height is 85. With
	/// m_resMenuShowing == 1, y is -(1920 - 960 - 85) = -875 and the theme and resource lists show.
	/// Otherwise y is -1835 and the tool menus show.
	/// </summary>
	void updateUIStatus()
	{
		GameObject uiTop = GameObject.Find("mainMenus");
		if(uiTop == null) return; 

		float item_size = Screen.width / 18;
		float butoon_g = 10;

		RectTransform topRect = uiTop.GetComponent<RectTransform>();
		topRect.sizeDelta = new Vector2(Screen.width, item_size + butoon_g * 2 + 5);

		if(m_resMenuShowing == 1)
		{
			topRect.anchoredPosition = new Vector2(0,0 - (Screen.height - Screen.height / 2 - topRect.sizeDelta.y));

			m_themeListUI.SetActive(true);
			m_resListUI.SetActive(true);
			m_themeListUI.GetComponent<TableViewExScript>().relist();

			m_objSysToolsMenu.SetActive(false);
			m_objToolsMenu.SetActive(false);
		}
		else
		{	
			topRect.anchoredPosition = new Vector2(0,0 - (Screen.height - topRect.sizeDelta.y));

			m_themeListUI.SetActive(false);
			m_resListUI.SetActive(false);
			
			m_objSysToolsMenu.SetActive(true);
			m_objToolsMenu.SetActive(true);
		}
	}

	//给UI上的按钮设置回调函数， 不同类型的场景需要不同的UI
	public void relinkUI()
	{
		//因时间关系，这里杀死粒子系统和loading场景的关系。
		//直接让ui在需要的时候显示
		CameraConMainScript tmpMainScript = Camera.main.gameObject.GetComponent<CameraConMainScript>() as CameraConMainScript;
		// Turns on the camera's m_ui object only when the main camera has a CameraConMainScript
		// with m_ui set.
		if(tmpMainScript && tmpMainScript.m_ui)
		{
			tmpMainScript.m_ui.SetActive(true);
		}

		//获取道具点击的组件
		GameObject tmpButtonObj = GameObject.Find("ButtonItemBag");
		// For each button found, an EventTrigger is fetched or added, and its triggers list is
		// replaced by one PointerClick entry, so repeated relinkUI calls do not stack handlers.
		// The item bag button is wired only in "sfGame".
		if(tmpButtonObj && GDataClassScript.Instance.m_curGame == "sfGame")
		{
			EventTrigger l_trigger = tmpButtonObj.GetComponent<EventTrigger>();
			if(l_trigger == null)
			{
				l_trigger = tmpButtonObj.AddComponent<EventTrigger>();
			}
			
			l_trigger.triggers = new List<EventTrigger.Entry>();
			
			EventTrigger.Entry p_entry0 = new EventTrigger.Entry();
	        p_entry0.eventID = EventTriggerType.PointerClick;
	        p_entry0.callback = new EventTrigger.TriggerEvent();
	        UnityEngine.Events.UnityAction<BaseEventData> p_callback0 = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonItemBag);
	        p_entry0.callback.AddListener(p_callback0);
	        l_trigger.triggers.Add(p_entry0);
		}
		
		//获取道具暂停的组件
		GameObject tmpButtonPauseObj = GameObject.Find("ButtonPause");
		if(tmpButtonPauseObj)
		{
			EventTrigger l_trigger = tmpButtonPauseObj.GetComponent<EventTrigger>();
			if(l_trigger == null)
			{
				l_trigger = tmpButtonPauseObj.AddComponent<EventTrigger>();
			}
			
			l_trigger.triggers = new List<EventTrigger.Entry>();
			
			EventTrigger.Entry p_entry0 = new EventTrigger.Entry();
	        p_entry0.eventID = EventTriggerType.PointerClick;
	        p_entry0.callback = new EventTrigger.TriggerEvent();
	        UnityEngine.Events.UnityAction<BaseEventData> p_callback0 = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonPause);
	        p_entry0.callback.AddListener(p_callback0);
	        l_trigger.triggers.Add(p_entry0);
		}

		//回飞船按钮回调完成
		GameObject tmpOutShipObj = GameObject.Find("ButtonOutToShip");
		if(tmpOutShipObj)
		{
			EventTrigger l_trigger = tmpOutShipObj.GetComponent<EventTrigger>();
			if(l_trigger == null)
			{
				l_trigger = tmpOutShipObj.AddComponent<EventTrigger>();
			}
			
			l_trigger.triggers = new List<EventTrigger.Entry>();
			
			EventTrigger.Entry p_entry0 = new EventTrigger.Entry();
	        p_entry0.eventID = EventTriggerType.PointerClick;
	        p_entry0.callback = new EventTrigger.TriggerEvent();
	        UnityEngine.Events.UnityAction<BaseEventData> p_callback0 = new UnityEngine.Events.UnityAction<BaseEventData>(onButtonOutToShip);
	        p_entry0.callback.AddListener(p_callback0);
	        l_trigger.triggers.Add(p_entry0);
		}
	}

	//摄像机放大
	public void cameraZoomIn()
	{
		// Zooms in by one unit only while the size is above 1, then refreshes via updateObjArray
		// and updateCameraPos.
		if(Camera.main.orthographicSize > 1)
		{
			Camera.main.orthographicSize = Camera.main.orthographicSize - 1;

			updateObjArray();
			updateCameraPos();
		}
	}

	//摄像机缩小
	public void cameraZoomOut()
	{
		// Zooms out by one unit only while the size is below both m_height * m_tiledHeight and 30,
		// clamps the result to the first limit, then makes the same refresh calls.
		if(Camera.main.orthographicSize < m_height*m_tiledHeight/1  && Camera.main.orthographicSize < 30)
		{
			Camera.main.orthographicSize = Camera.main.orthographicSize + 1;
			if(Camera.main.orthographicSize > m_height*m_tiledHeight/1 )
			{
				Camera.main.orthographicSize = m_height*m_tiledHeight/1;
			}

			updateObjArray();
			updateCameraPos();
		}
	}
}
