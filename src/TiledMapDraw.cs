/*
 * Keeps two grids over a block of child tiles. One is a flat, serialized int array that the editor
 * gizmos paint as colored cells. The other is a runtime occupancy grid rebuilt in Start from
 * children tagged "tiled" or "tiledGround". When OnATiledDestroy is called for a cell, the cell is
 * cleared and each of its eight neighbors is reshaped by autoMake, which reads the four side
 * neighbors and swaps in a matching edge, corner or fill prefab through setTiled. Each placed tile
 * carries a TiledRuntime that points back here with its cell coordinates.
 */
using UnityEngine;

public class TiledMapDraw : MonoBehaviour {

	public int m_mode;
	public int mapWidth = 30;
	public int mapHeight = 30;
	/// <summary>
	/// Runtime occupancy indexed [x,y]: 1 where a tile stands and 0 otherwise. In this class Start
	/// sets cells to 1 and OnATiledDestroy sets them to 0, and autoMake's neighbor tests read it.
	/// </summary>
	public int [,] tagArray;
	/// <summary>
	/// Tile GameObject per cell, indexed like tagArray; setTiled replaces entries and autoMake
	/// reads their tag.
	/// </summary>
	public Object [,] objArray;
	public float m_pixcelScale = 8.0f;
	public float m_layerAdder = 1.0f;
	public GameObject m_baseObject;
	public GameObject m_sizeObject;

	[SerializeField]
	private int [] TiledTagArray = new int[30*30];

	/// <summary>
	/// Same row-major layout as TiledTagArray, zeroed by clearTestArray and resizeTiledArray.
	/// </summary>
	public int [] TestArray = new int[30*30];

	/// <summary>
	/// World size of one cell. Start divides child offsets by these to find cells, and setTiled and
	/// OnDrawGizmos multiply by them to place tiles and draw the grid.
	/// </summary>
	public float width = 1.27999f;
	public float height = 1.27999f;
	public float wBorder = 0.08f;
	public float hBorder = 0.08f;

	public int tiledBorderCount = 3;

	public int m_pen = 0;
	public int m_penSize = 1;
	public string m_penRes1 = "TiledA";
	public string m_penRes2 = "TiledB";
	public string m_penRes3 = "TiledC";
	public string m_penRes4 = "TiledD";
	public int m_penRes1Type;
	public int m_penRes2Type;
	public int m_penRes3Type;
	public int m_penRes4Type;
	public GameObject[] m_layer = new GameObject[4];

	public int m_grassRate = 30;

	public string m_backgroundARes = "BackgroundB";
	public Vector2 m_backgroundASize = new Vector2(0.5f,0.7f);
	public string m_backgroundBRes = "BackgroundB";
	public Vector2 m_backgroundBSize = new Vector2(0.3f,0.5f);

	public GameObject m_tiled0TL;
	public GameObject m_tiled0TM;
	public GameObject m_tiled0TR;
	public GameObject m_tiled0ML;
	public GameObject m_tiled0MM;
	public GameObject m_tiled0MR;
	public GameObject m_tiled0BL;
	public GameObject m_tiled0BM;
	public GameObject m_tiled0BR;
	public GameObject m_tiled0Simple;
	public GameObject m_tiled0Simple1Face;
	public GameObject m_tiled0Simple2Face;

	public GameObject m_grass1;
	public GameObject m_grass2;
	public GameObject m_grass3;

	// Use this for initialization
	void Start () {
		// Sized from mapWidth and mapHeight once at startup, separately from the serialized flat
		// arrays.
		tagArray = new int[mapWidth,mapHeight];
		objArray = new Object[mapWidth,mapHeight];
		
		// GetComponentsInChildren also returns this object's own Transform, so it is tested
		// against the tags like any child.
		Transform[] SubObjList = (Transform[])this.GetComponentsInChildren<Transform>();
		foreach (Transform one in SubObjList) {
			if (one.tag == "tiled" || one.tag == "tiledGround") {
				// The cast truncates toward zero: with width 1.28 an offset of 3.9 gives 3.05, so
				// cell 3, and an offset of -0.5 still lands in cell 0.
				int x =(int)((one.position.x-transform.position.x) / width);
				int y =(int)((one.position.y-transform.position.y) / height);
				if (x >= 0 && y >= 0 && x < mapWidth && y < mapHeight) {
					tagArray[x,y] = 1;
					objArray[x,y] = one.gameObject;
					TiledRuntime info = one.gameObject.GetComponent<TiledRuntime>();
					// Tiles without a TiledRuntime get one with 3 hit points; an existing one
					// keeps its hit points but gets its back-reference and cell rewritten.
					if (info == null) {
						info = one.gameObject.AddComponent<TiledRuntime>();
						info.m_hp = 3.0f;
					}
					info.main = this;
					info.m_x = x;
					info.m_y = y;

				}

			}

		}
	}
	// Update is called once per frame
	void Update () {
	
	}

	public void setArrayValue(int c_x, int c_y, int c_value) {
		Debug.Log ( "c_x: "+c_x+" c_y: "+c_y);
		TiledTagArray[c_y*mapWidth+c_x] = c_value;
	}
	public int getArrayValue(int c_x, int c_y) {
		// Coordinates outside the map read as 0, so neighbors past the edge can be probed without
		// separate checks.
		if (c_x < 0 || c_x >= mapWidth) {
			return 0;
		}
		if (c_y < 0 || c_y >= mapHeight) {
			return 0;
		}

		int  ret = TiledTagArray[c_y*mapWidth+c_x];

		return ret;
	}
	public void setTestValue(int c_x, int c_y, int c_value) {
		TestArray[c_y*mapWidth+c_x] = c_value;
	}
	public int getTestValue(int c_x, int c_y) {
		if (c_x < 0 || c_x >= mapWidth) {
			return 0;
		}
		if (c_y < 0 || c_y >= mapHeight) {
			return 0;
		}
		return TestArray[c_y*mapWidth+c_x];
	}
	
	public void resizeTiledArray() {
		// Previous contents are discarded. With m_mode 0 every cell starts at 1, otherwise at 0,
		// and TestArray always starts at 0.
		TiledTagArray = new int[mapWidth*mapHeight];
		TestArray = new int[mapWidth*mapHeight];
	
		for (int i=0;i<mapWidth*mapHeight;i++) {
			TestArray[i] = 0;
			if (m_mode == 0) {
				TiledTagArray[i] = 1;
			}
			else {
				TiledTagArray[i] = 0;
			}
		}
	}

	public void clearTestArray() {
		for (int i=0;i<mapWidth*mapHeight;i++) {
			TestArray[i] = 0;
		}
	}

	void OnDrawGizmos() {
		
		// When m_sizeObject is set, its sprite bounds replace width and height, which Start and
		// setTiled also read.
		if (m_sizeObject != null) {
			SpriteRenderer sprite =  (SpriteRenderer)m_sizeObject.GetComponent("SpriteRenderer");
			width = sprite.bounds.size.x;
			height = sprite.bounds.size.x;
		}
		
		Vector3 basePos = transform.position;
		
		Gizmos.color = new Color(1.0f,0.5f,1.0f,0.38f);
		
		// 横
		for ( int i=0; i < mapHeight; i++) {
			// Each line starts at the map origin and runs mapWidth cells to the right; i steps one
			// cell height up.
			Gizmos.DrawLine( new Vector3(basePos.x,basePos.y+i*height,0),new Vector3(basePos.x + mapWidth*width/1.0f,basePos.y + i*height,0));
		}
		// 縦
		for ( int i=0; i < mapWidth; i++) {
			Gizmos.DrawLine( new Vector3(basePos.x + i*width/1.0f,basePos.y,0),new Vector3(basePos.x + i*width/1.0f,basePos.y+mapHeight * height,0));
		}
		
		// Editor values 1 to 4 fill the cell with translucent pink, yellow, green or red; any
		// other value leaves it unfilled.
		for ( int x=0; x < mapWidth; x++) {
			for ( int y=0; y < mapHeight; y++) {
				if (getArrayValue(x,y) == 1) {
					Gizmos.color = new Color(1.0f,0.5f,1.0f,0.18f);
					// The cube is centered half a cell in from the cell's lower-left corner, e.g.
					// cell (2,0) with width 1.28 centers at base x + 3.2.
					Gizmos.DrawCube(new Vector3(basePos.x + x*width/1.0f+width/2.0f,basePos.y+y*height+height/2.0f,0),new Vector3(width,height,1));
				}
				if (getArrayValue(x,y) == 2) {
					Gizmos.color = new Color(1.0f,1.0f,0.0f,0.18f);
					Gizmos.DrawCube(new Vector3(basePos.x + x*width/1.0f+width/2.0f,basePos.y+y*height+height/2.0f,0),new Vector3(width,height,1));
				}
				if (getArrayValue(x,y) == 3) {
					Gizmos.color = new Color(0.0f,1.0f,0.0f,0.18f);
					Gizmos.DrawCube(new Vector3(basePos.x + x*width/1.0f+width/2.0f,basePos.y+y*height+height/2.0f,0),new Vector3(width,height,1));
				}
				if (getArrayValue(x,y) == 4) {
					Gizmos.color = new Color(1.0f,0.0f,0.0f,0.3f);
					Gizmos.DrawCube(new Vector3(basePos.x + x*width/1.0f+width/2.0f,basePos.y+y*height+height/2.0f,0),new Vector3(width,height,1));
				}
			}
		} 

	}

	/// <summary>
	/// Marks the cell empty and re-runs autoMake on all eight surrounding cells, sides first, then
	/// diagonals. The object at (c_x,c_y) and its objArray entry are not touched here, and the
	/// coordinates must lie inside the map because tagArray is indexed directly.
	/// </summary>
	public void OnATiledDestroy(int c_x, int c_y) {
		tagArray[c_x,c_y] = 0;
		autoMake(c_x-1,c_y-0);
		autoMake(c_x+1,c_y-0);
		autoMake(c_x+0,c_y-1);
		autoMake(c_x+0,c_y+1);

		autoMake(c_x-1,c_y-1);
		autoMake(c_x-1,c_y+1);
		autoMake(c_x+1,c_y-1);
		autoMake(c_x+1,c_y+1);

	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame. The objArray entry is kept, and a
	/// destroyed object then compares equal to null.
	/// </summary>
	private void clearTiled(int c_x, int c_y) {
		GameObject drawObj = (GameObject)objArray[c_x,c_y];
		if (drawObj != null) {
			Destroy(drawObj);
		}

	}

	/// <summary>
	/// Replaces whatever occupies the cell with a new instance of c_prefab. The instance is
	/// centered in the cell, parented under m_baseObject or this object, turned c_angle degrees
	/// about z and recorded in objArray.
	/// </summary>
	private void setTiled(int c_x, int c_y, Object c_prefab, float c_angle = 0) {
		GameObject drawObj = (GameObject)objArray[c_x,c_y];
		if (drawObj != null) {
			Debug.Log("setTiled Destray");
			Destroy(drawObj);
		}
		// Cell center in world space, e.g. c_y 3 with height 1.28 gives y = 3.84 + 0.64 = 4.48
		// plus this object's y.
		Vector3 pos = new Vector3(c_x*width/1.0f + width/2 + this.transform.position.x,c_y*height + height/2 + this.transform.position.y ,0);
		GameObject obj = null;
		// A null prefab falls back to m_tiled0MM. If that is also null the cell is left empty,
		// because the old object was already destroyed above.
		if (c_prefab == null) {
			Debug.Log("c_prefab == null");
			if (m_tiled0MM == null) {
				return;
			}
			obj = (GameObject)Instantiate(m_tiled0MM,pos,transform.rotation);
		}
		else {
			obj  = (GameObject)Instantiate(c_prefab,pos,transform.rotation);
		}
		if (m_baseObject == null) {
			obj.transform.parent = transform;
		}
		else {
			obj.transform.parent = m_baseObject.transform;
		}
		TiledRuntime info = obj.gameObject.GetComponent<TiledRuntime>();
		if (info == null) {
			info = obj.gameObject.AddComponent<TiledRuntime>();
			info.m_hp = 3.0f;
		}
		info.main = this;
		info.m_x = c_x;
		info.m_y = c_y;
		// A zero or negative angle leaves the instance at this object's rotation, as passed to
		// Instantiate.
		if (c_angle > 0) {
			obj.transform.Rotate(new Vector3(0, 0, c_angle));
		}

		objArray[c_x,c_y] = obj;
	}
	
	/// <summary>
	/// Chooses a shape for one cell from its four side neighbors in tagArray (c_x-1, c_x+1, c_y-1,
	/// c_y+1) and hands it to setTiled. Diagonals are not read. Tests run in order and the first
	/// match wins, so any unlisted pattern gets m_tiled0MM.
	/// </summary>
	private void autoMake(int c_x, int c_y) {
		// Empty or off-map cells only lose their object. The range check guards objArray, because
		// getTiledID also returns 0 off the map.
		if (getTiledID(c_x,c_y) == 0) {
			if (c_x >= 0 && c_y >= 0 && c_x < mapWidth && c_y < mapHeight) {
				clearTiled(c_x,c_y);
			}
			return;
		}
		// Getting here means getTiledID was nonzero, so the cell is inside the map.
		GameObject drawObj = (GameObject)objArray[c_x,c_y];
		if (drawObj) {
			// Only objects tagged "tiled" are reshaped; others, such as "tiledGround" children
			// found by Start, keep their object.
			if (drawObj.tag != "tiled") {
				return;
			}
		}

		// No filled side neighbor: an isolated block.
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 0 && getTiledID(c_x,c_y+1) == 0 ) {
			if (m_tiled0Simple != null) {
				setTiled(c_x,c_y, m_tiled0Simple, 180);
			}
			else {
				setTiled(c_x,c_y, m_tiled0TM);
			}
			return;

		}
		// Filled at c_y-1 and c_y+1 with both horizontal sides open gives the two-face piece
		// unrotated; the next test turns it 180 degrees for the opposite pairing.
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 1 && getTiledID(c_x,c_y+1) == 1 ) {
			setTiled(c_x,c_y, m_tiled0Simple2Face);
			return;
			
		}
		if (getTiledID(c_x-1,c_y) == 1 && getTiledID(c_x+1,c_y) == 1 && getTiledID(c_x,c_y-1) == 0 && getTiledID(c_x,c_y+1) == 0 ) {
			setTiled(c_x,c_y, m_tiled0Simple2Face, 180);
			return;
			
		}
		// Exactly one filled neighbor picks the one-face piece, turned 0, 180, 90 or 270 degrees
		// for a neighbor at c_x-1, c_x+1, c_y-1 or c_y+1.
		if (getTiledID(c_x-1,c_y) == 1 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 0 && getTiledID(c_x,c_y+1) == 0 ) {
			setTiled(c_x,c_y, m_tiled0Simple1Face);
			return;
			
		}
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 1 && getTiledID(c_x,c_y-1) == 0 && getTiledID(c_x,c_y+1) == 0 ) {
			setTiled(c_x,c_y, m_tiled0Simple1Face, 180);
			return;
			
		}
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 1 && getTiledID(c_x,c_y+1) == 0 ) {
			setTiled(c_x,c_y, m_tiled0Simple1Face, 90);
			return;
			
		}
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 0 && getTiledID(c_x,c_y+1) == 1 ) {
			setTiled(c_x,c_y, m_tiled0Simple1Face, 270);
			return;
			
		}
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 1 && getTiledID(c_x,c_y+1) == 0 ) {
			setTiled(c_x,c_y, m_tiled0BM,180);
			return;
			
		}
		// Filled at c_x-1, c_x+1 and c_y-1, open at c_y+1.
		if (getTiledID(c_x-1,c_y) == 1 && getTiledID(c_x+1,c_y) == 1 && getTiledID(c_x,c_y-1) == 1 && getTiledID(c_x,c_y+1) == 0 ) {
			setTiled(c_x,c_y, m_tiled0BM, 180);
			return;
			
		}
		// Corner patterns try m_tiled0BR or m_tiled0BL first and fall back to other slots when
		// those are unassigned; setTiled also substitutes m_tiled0MM for a null prefab.
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 1 && getTiledID(c_x,c_y-1) == 1 && getTiledID(c_x,c_y+1) == 0 ) {
			if (m_tiled0BR != null) {
				setTiled(c_x,c_y, m_tiled0BR, 180);
			}
			else if (m_tiled0TM != null){
				setTiled(c_x,c_y, m_tiled0TM);
			}
			else {
				setTiled(c_x,c_y, m_tiled0ML);
			}
			return;
			
		}
		if (getTiledID(c_x-1,c_y) == 1 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 1 && getTiledID(c_x,c_y+1) == 0 ) {
			if (m_tiled0BL != null) {
				setTiled(c_x,c_y, m_tiled0BL, 180);
			}
			else if (m_tiled0TM != null){
				setTiled(c_x,c_y, m_tiled0TM);
			}
			else {
				setTiled(c_x,c_y, m_tiled0MR);
			}
			return;
		}
		// Both vertical neighbors filled with both horizontal sides open, and the fully surrounded
		// cell, both use the middle fill.
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 1 && getTiledID(c_x,c_y+1) == 1 ) {
			setTiled(c_x,c_y, m_tiled0MM);
			return;
			
		}
		if (getTiledID(c_x-1,c_y) == 1 && getTiledID(c_x+1,c_y) == 1 && getTiledID(c_x,c_y-1) == 1 && getTiledID(c_x,c_y+1) == 1 ) {
			setTiled(c_x,c_y, m_tiled0MM);
			return;
			
		}
		// Three filled sides with one horizontal side open use the side piece ML or MR.
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 1 && getTiledID(c_x,c_y-1) == 1 && getTiledID(c_x,c_y+1) == 1 ) {
			setTiled(c_x,c_y, m_tiled0ML);
			return;
			
		}
		if (getTiledID(c_x-1,c_y) == 1 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 1 && getTiledID(c_x,c_y+1) == 1 ) {
			setTiled(c_x,c_y, m_tiled0MR);
			return;
		}
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 0 && getTiledID(c_x,c_y+1) == 1 ) {
			setTiled(c_x,c_y, m_tiled0BM);
			return;
			
		}
		// Filled at c_x-1, c_x+1 and c_y+1, open at c_y-1.
		if (getTiledID(c_x-1,c_y) == 1 && getTiledID(c_x+1,c_y) == 1 && getTiledID(c_x,c_y-1) == 0 && getTiledID(c_x,c_y+1) == 1 ) {
			setTiled(c_x,c_y, m_tiled0BM);
			return;
			
		}
		if (getTiledID(c_x-1,c_y) == 0 && getTiledID(c_x+1,c_y) == 1 && getTiledID(c_x,c_y-1) == 0 && getTiledID(c_x,c_y+1) == 1 ) {
			if (m_tiled0BL != null) {
				setTiled(c_x,c_y, m_tiled0BL);
			}
			else if (m_tiled0BM != null){
				setTiled(c_x,c_y, m_tiled0BM);
			}
			else {
				setTiled(c_x,c_y, m_tiled0ML);
			}
			return;
			
		}
		if (getTiledID(c_x-1,c_y) == 1 && getTiledID(c_x+1,c_y) == 0 && getTiledID(c_x,c_y-1) == 0 && getTiledID(c_x,c_y+1) == 1 ) {
			if (m_tiled0BR != null) {
				setTiled(c_x,c_y, m_tiled0BR);
			}
			else if (m_tiled0BM != null){
				setTiled(c_x,c_y, m_tiled0BM);
			}
			else {
				setTiled(c_x,c_y, m_tiled0MR);
			}
			return;
		}
		setTiled(c_x,c_y, m_tiled0MM);
		return;
	}

	/// <summary>
	/// Returns 0 for any coordinate off the map, which autoMake depends on at the border.
	/// </summary>
	private int getTiledID(int c_x, int c_y) {
		if (c_x < 0 || c_x >= mapWidth) {
			return 0;
		}
		if (c_y < 0 || c_y >= mapHeight) {
			return 0;
		}
		return tagArray[c_x,c_y];
	}

}
