/*
 * Builds a random maze on a square grid and instantiates it. Cells with two odd coordinates start
 * open, a start cell (2) and a goal cell (3) are placed, and connector cells are opened at random
 * until a recursive search links start to goal. Cells the search cannot reach from the start are
 * then cleared, walls and background are laid out from tiledSize, and the player and cameras are
 * moved to the goal. TestArray is the search's visited set, shared by every search, so testClear
 * must run before each top-level testTiled call.
 */
using UnityEngine;

public class TiledMapScript : MonoBehaviour {

	/// <summary>
	/// Cell codes: 0 closed, 1 open, 2 start, 3 goal. The searches and the instancing loop treat
	/// any value from 1 to 99 as passable.
	/// </summary>
	public int[,] tagArray;
	private int[,] TestArray;
	private Object[,] objArray;
	public int tiledSize = 11;

	public GameObject m_tiled1;
	public GameObject m_tiledWall;
	public GameObject m_tiledExit;

	public GameObject m_player;

	public Camera m_tiledCamera;
	public Camera m_playerCamera;

	public void MakeMap() {
		Debug.Log ("weoruworujworuwor");
		tagArray = new int[tiledSize,tiledSize];
		TestArray = new int[tiledSize,tiledSize];
		objArray = new Object[tiledSize,tiledSize];
		
		// With tiledSize 11 this opens the 25 cells whose coordinates are both odd, from 1 to 9.
		for ( int x=1; x < tiledSize ; x += 2) {
			for ( int y=1; y < tiledSize ; y += 2) {
				tagArray[x,y] = 1;
			}
		}

		// Random.Range with ints excludes the upper bound, so with tiledSize 11 the start column
		// is 2 to 7 on row 2.
		int xs = Random.Range(2,tiledSize-3);
		int ys = 2;
		tagArray[xs,ys] = 2;
		
		int xe = 0 ;
		int ye = 0 ;
		
		// Code 1 puts the goal on row tiledSize-3 at a random column; code 2 puts it on column 1
		// at a random row.
		int code = Random.Range(1,3);
		if (code == 1) {
			xe = Random.Range(2,tiledSize-3);
			ye = tiledSize-3;
		}
		else if (code == 2) {
			xe = 1;
			ye = Random.Range(2,tiledSize-3);
			
		}
		else {
			xe = tiledSize-3;
			ye = Random.Range(2,tiledSize-3);
			
		}
		tagArray[xe,ye] = 3;

		int count = 0;
		
		testClear();
		
		// Stops once start and goal connect, after 10000 attempts, or while E is held.
		while( testTiled(xs,ys,xe,ye) != 1 && count++ < 10000) {

			if(Input.GetKey(KeyCode.E)) {
				break;
			}

			int x = Random.Range(2,tiledSize-2);
			int y = Random.Range(2,tiledSize-2);

			// Candidates are closed cells with x+y odd, which lie between two open odd-odd cells.
			if (tagArray[x,y] == 0 && (x + y) % 2 == 1) {
				// The wall's two cells lie across x when x is even, across y when x is odd.
				int ax = (x % 2 == 0) ? 1 : 0;
				int ay = 1 - ax;
				testClear();
				// The connector opens only if the two cells on either side are not already linked,
				// so each accepted connector joins two separate regions.
				if (testTiled(x-ax,y-ay,x+ax,y+ay) == 0) {
					tagArray[x,y] = 1;
				}
			}
			testClear();
		}
		
		
		Debug.Log ("=============="+"s: "+count);
		
		// Clears every passable cell that no path links to the start, using a fresh search for
		// each cell.
		for ( int x=0; x < tiledSize ; x++) {
			for ( int y=0; y < tiledSize ; y++) {
				if (tagArray[x,y] > 0 && tagArray[x,y] < 100) {
					testClear();
					if (testTiled(x,y,xs,ys) != 1) {
						tagArray[x,y] = 0;
					}
				}
			}
		}

		// Needs a scene object named DungeonBackWall with a MeshRenderer. Texture tiling uses
		// integer division, e.g. tiledSize 11 gives (33, 5).
		MeshRenderer meshRendererA = GameObject.Find("DungeonBackWall").GetComponent<MeshRenderer> ();
		meshRendererA.material.mainTextureScale = new Vector2( tiledSize*3, tiledSize/2);

		float wallPositionAdder = 0.0f;
		
		// Zero at tiledSize 11 and one unit for each extra cell, e.g. 4 at 15; the vertical
		// placements below are shifted by it.
		wallPositionAdder = 1.0f*tiledSize-11.0f;

		
		// Two horizontal bands centered on the map's x and stretched by tiledSize/11.
		GameObject tempWallObj = GameObject.Instantiate(m_tiledWall) as GameObject; 
		tempWallObj.transform.position = new Vector3((float)tiledSize/2.0f,-3.0f/2.0f+wallPositionAdder,0);
		tempWallObj.transform.localScale = new Vector3((float)tiledSize/11.0f,1.0f,1);
		
		tempWallObj = GameObject.Instantiate(m_tiledWall) as GameObject; 
		tempWallObj.transform.position = new Vector3((float)tiledSize/2.0f,2.0f+wallPositionAdder,0);
		tempWallObj.transform.localScale = new Vector3((float)tiledSize/11.0f,1.0f,1);

		
		// Makes four wallBuilder calls per index, one for each edge of the grid.
		for ( int x=0; x < tiledSize ; x++) {

			objArray[x,0] = wallBuilder(x,0); 

			objArray[x,tiledSize-1] = wallBuilder(x,tiledSize-1);
			
			objArray[0,x] = wallBuilder(0,x);
			
			objArray[tiledSize-1,x] = wallBuilder(tiledSize-1,x);
			
		}

		wallPositionAdder = 1.0f*tiledSize-11.0f;
		
		for ( int x=0; x < tiledSize ; x++) {
			for ( int y=0; y < tiledSize ; y++) {
				if (tagArray[x,y] > 0 && tagArray[x,y] < 100) {
					// Cells sit 4 units apart and are raised by 1 plus wallPositionAdder, e.g.
					// cell (3,5) at size 11 lands at (12, 21). Start and goal cells also pass this
					// test, so they get an m_tiled1 instance before the branches below add their
					// own object and overwrite the objArray entry.
					objArray[x,y] = GameObject.Instantiate(m_tiled1,new Vector3(x*4.0f-22.0f*0,y*4.0f+1.0f+wallPositionAdder, 0),Quaternion.identity);
				}
				if (tagArray[x,y] == 2) {
					objArray[x,y] = GameObject.Instantiate(m_tiledExit,new Vector3(x*4.0f-22.0f*0,y*4.0f+1.0f+wallPositionAdder, 0),Quaternion.identity);
				}
				if (tagArray[x,y] == 3) {
					objArray[x,y] = GameObject.Instantiate(m_tiled1,new Vector3(x*4.0f-22.0f*0,y*4.0f+1.0f+wallPositionAdder, 0),Quaternion.identity);
					GameObject obj = (GameObject)objArray[x,y];
					SpriteRenderer rend = obj.GetComponent<SpriteRenderer>();
					// Loads a Sprite named TiledGoal from Resources onto the goal tile.
					rend.sprite = (Sprite)Resources.Load("TiledGoal",typeof(Sprite));

					// The player is put 2 units above the goal cell at z -1, and the view switches
					// to the player camera.
					m_player.transform.position = new Vector3(x*4.0f-22.0f*0,y*4.0f+1.0f+2.0f+wallPositionAdder, -1);
					
					m_tiledCamera.enabled = false;
					m_playerCamera.enabled = true;
				}
			}
		}
		
	}
	
	
	/// <summary>
	/// Places one border wall just outside the grid edge given by c_x or c_y. Top and bottom walls
	/// move outward by 2 + (tiledSize-11)*2 plus wallPositionAdder and stretch in y by
	/// tiledSize/11; side walls move outward horizontally and stretch in x. At size 11 the bottom
	/// wall of column 3 sits at (12, -2).
	/// </summary>
	GameObject wallBuilder(int c_x, int c_y) {
		
		GameObject tempWallObj = GameObject.Instantiate(m_tiledWall) as GameObject; 
		float wallPositionAdder = 0.0f;
		
		wallPositionAdder = 1.0f*tiledSize-11.0f;
		
		float scaleY = (float)tiledSize/11.0f;
		float scaleX = 1.0f;
		
		if (c_y == 0) {
			tempWallObj.transform.position = new Vector3(c_x*4.0f-4.0f*0.0f,c_y*4.0f-2.0f-(tiledSize-11.0f)*2.0f-wallPositionAdder,0);
			tempWallObj.transform.localScale = new Vector3(1,scaleY,1);
		} else if (c_y == tiledSize-1) {
			tempWallObj.transform.position = new Vector3(c_x*4.0f-4.0f*0.0f,c_y*4.0f+2.0f+(tiledSize-11)*2.0f+wallPositionAdder,0);
			tempWallObj.transform.localScale = new Vector3(1,scaleY,1);
		} else if (c_x == 0) {
			tempWallObj.transform.position = new Vector3(c_x*4.0f-2.0f*0.0f-2.0f-(tiledSize-11)*2,c_y*4.0f+0-0*0+wallPositionAdder,0);
			tempWallObj.transform.localScale = new Vector3(scaleY,1,1);
		} else if (c_x == tiledSize-1) {
			tempWallObj.transform.position = new Vector3(c_x*4.0f-2.0f*0.0f+2.0f+(tiledSize-11)*2,c_y*4.0f+0-0*0+wallPositionAdder,0);
			tempWallObj.transform.localScale = new Vector3(scaleY,1,1);
		}
		
		
		
		return tempWallObj;
	}
	
	// Update is called once per frame
	void Update () {
		// Holding O switches to the player camera at any time.
		if (Input.GetKey(KeyCode.O)) {
			m_tiledCamera.enabled = false;
			m_playerCamera.enabled = true;
		}

		
	}
	


	/// <summary>
	/// Resets the visited marks; must run before each top-level testTiled call.
	/// </summary>
	private void testClear() {
		for ( int x=0; x < tiledSize ; x++) {
			for ( int y=0; y < tiledSize ; y++) {
				TestArray[x,y] = 0;
			}
		}
	}

	/// <summary>
	/// Depth-first search over passable cells (codes 1 to 99) from (c_x,c_y) to (c_dx,c_dy), trying
	/// c_x-1, c_x+1, c_y-1, then c_y+1. Returns 1 when the target is reached, else 0. Cells marked
	/// visited stay marked for the rest of the search, and the start cell need not be passable.
	/// </summary>
	private int testTiled(int c_x ,int c_y, int c_dx, int c_dy) {
		
		if (c_x == c_dx && c_y == c_dy) {
			return 1;
		}

		TestArray[c_x,c_y] = 1;		

		int tx =c_x-1 ;
		int ty = c_y;
		// -----------------------------
		if (tx > 0 && tx < tiledSize && ty > 0 && ty < tiledSize) {
			if (tagArray[tx,ty]>0 && tagArray[tx,ty] < 100 && TestArray[tx,ty] == 0) {
				if (tx == c_dx && ty == c_dy) {
					return 1;
				}
				if (testTiled(tx,ty,c_dx,c_dy) == 1) {
					return 1;
				}
			}
		}
		
		tx =c_x+1 ;
		ty = c_y;
		// -----------------------------
		if (tx > 0 && tx < tiledSize && ty > 0 && ty < tiledSize) {
			if (tagArray[tx,ty]>0 && tagArray[tx,ty] < 100 && TestArray[tx,ty] == 0) {
				if (tx == c_dx && ty == c_dy) {
					return 1;
				}
				if (testTiled(tx,ty,c_dx,c_dy) == 1) {
					return 1;
				}
			}
		}
		
		tx =c_x ;
		ty = c_y-1;
		// -----------------------------
		if (tx > 0 && tx < tiledSize && ty > 0 && ty < tiledSize) {
			if (tagArray[tx,ty]>0 && tagArray[tx,ty] < 100 && TestArray[tx,ty] == 0) {
				if (tx == c_dx && ty == c_dy) {
					return 1;
				}
				if (testTiled(tx,ty,c_dx,c_dy) == 1) {
					return 1;
				}
			}
		}
		
		tx =c_x;
		ty = c_y+1;
		// -----------------------------
		if (tx > 0 && tx < tiledSize && ty > 0 && ty < tiledSize) {
			if (tagArray[tx,ty]>0 && tagArray[tx,ty] < 100 && TestArray[tx,ty] == 0) {
				if (tx == c_dx && ty == c_dy) {
					return 1;
				}
				if (testTiled(tx,ty,c_dx,c_dy) == 1) {
					return 1;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Off-grid coordinates read as 0, the same as a closed cell.
	/// </summary>
	public int getMapTag(int c_x, int c_y) {
		if (c_x >= 0 && c_x < tiledSize ) {
			if (c_y >= 0 && c_y < tiledSize ) {
				return tagArray[c_x,c_y];
			}
			else {
				return 0;
			}
		} 
		else {
			return 0;
		}
	}
}
