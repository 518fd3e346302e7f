/*
 * Builds and resets a layered tile map, and generates random terrain on it. clearMap rebuilds the
 * resource list and destroys child objects, apart from those it is told to keep. It then
 * reallocates every per-cell array from the current m_layerCount, m_width and m_height, fills one
 * layer with a default pen, and creates a grid of background sprites. loadGroundMap first picks
 * new dimensions and grows regions tagged "f", "g" and "s" in a string array. It then calls
 * clearMap(false) so the arrays match the new size, and turns the tags into tiles, decorations,
 * enemies and a start object. The remaining helpers read a tag array with bounds handling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Co = UnityEngine.Component;

public partial class AutoMapShowScript : MonoBehaviour
{
	/// <summary>
	/// With c_loadPen false, the themed pen resources, m_curResList and showMenu are skipped, and
	/// only the player resource is added.
	/// </summary>
	public void clearMap(bool c_loadPen = true){
		// The scene config object is looked up under "SceneInfo" first, then "DefSceneInfo".
		GameObject root = GameObject.Find("SceneInfo");
		if(root == null){
			root = GameObject.Find("DefSceneInfo");			
		}
		
		SceneLoadConfigScript sCfg=null;
		if(root){
			sCfg=root.GetComponent<SceneLoadConfigScript>();						
		}

		ResManagerScript resManager = this.GetComponent<ResManagerScript>();
		// The resource list is emptied first, so the addToRes calls below rebuild it from nothing,
		// starting with the player resource.
		m_resList.Clear();

		//player res
		addToRes(resManager.makeObject( resManager.getIndexByTheme(m_mapTheme, "player", string.Empty)));
		if(c_loadPen){
			
			addToRes(resManager.makeObject(resManager.getIndexByTheme(m_mapTheme, "g", string.Empty)));
			addToRes(resManager.makeObject(resManager.getIndexByTheme(m_mapTheme, "w", string.Empty)));
			addToRes(resManager.makeObject(resManager.getIndexByTheme(m_mapTheme, "o", string.Empty)));
			addToRes(resManager.makeObject(resManager.getIndexByTheme(m_mapTheme, "b", "s")));
			addToRes(resManager.makeObject(resManager.getIndexByTheme(m_mapTheme, "ck", string.Empty)));
			addToRes(resManager.makeObject(resManager.getIndexByTheme(m_mapTheme, "gr", string.Empty)));
			addToRes(resManager.makeObject(resManager.getIndexByTheme(m_mapTheme, "c", string.Empty)));
			addToRes(resManager.makeObject(resManager.getIndexByTheme(m_mapTheme, "e", string.Empty)));
			addToRes(resManager.makeObject(resManager.getIndexByTheme(m_mapTheme, "rbox", string.Empty)));

			m_curResList.Clear();
			// m_curResList receives the indices 0 up to at most 9. With 10 resources it holds
			// 0..9, and with 6 it holds 0..5.
			for (int i = 0; i < m_resList.Count && i < 10; ++i)
			{
				m_curResList.Add(i);
			}
			
			showMenu();
		}
		
		// GetComponentsInChildren includes this object's own Transform, which is why the check
		// below excludes this.gameObject. Children named "FixedPlayer" and items whose m_netObj is
		// 1 survive. Object.Destroy is deferred to the end of the frame.
		Transform[] ts= this.gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform b in ts){
			GameObject obj = b.gameObject;
			if(obj.name=="FixedPlayer")continue;
			
			DrawableItemScript dsi = obj.GetComponent<DrawableItemScript>();
			if(dsi&&dsi.m_netObj==1)continue;
			
			if(obj&&obj!=this.gameObject){
				Object.Destroy(obj);
			}
		}
		// The old grid root is removed at once, unlike the deferred child destruction above,
		// before a new root is built at the end of this method.
		if(m_gridRoot){
			GameObject.DestroyImmediate(m_gridRoot);
		}
		clearObj();
		
		if(m_gameGameEndUI){
			m_gameGameEndUI.SetActive(false);
		}
		if(m_gameModeSucceedUI){
			m_gameModeSucceedUI.SetActive(false);
		}
		// Every per-cell array is reallocated from the current dimensions, indexed [layer, x, y].
		// Callers must therefore set m_width and m_height before calling, as loadGroundMap does.
		m_layerArray = new int[m_layerCount, m_width, m_height];
		m_layerUseArray = new bool[m_layerCount, m_width, m_height];
		m_layerObjs = new GameObject[m_layerCount, m_width, m_height];
		m_layerInfos = new DrawableItemScript[m_layerCount, m_width, m_height];
		m_layerConfig = new Dictionary<string, string>[m_layerCount,m_width,m_height];
		m_gridObjs = new GameObject[m_width, m_height];
		m_gridInfos = new GridInfoScript[m_width, m_height];
		m_layerTestArray = new int[m_layerCount, m_width, m_height];
		m_layerServerid = new string[m_layerCount, m_width, m_height];

		for(int l=0;l<m_layerCount;l++){
			for (int j = 0; j < m_height; ++j)
			{
				for (int i = 0; i < m_width; ++i)
				{
					// Each cell on every layer gets the same flag, m_fillUseGround.
					if(m_fillUseGround){
						m_layerUseArray[l,i,j]=true;
					}else{
						m_layerUseArray[l,i,j]=false;
					}
					
				}
			}
		}	

		// The fill lid is null-guarded twice, here and after the theme lookup, because
		// getLidByTheme is passed a null default.
		if(m_defFillPenLid==null){
			m_defFillPenLid=string.Empty;
		}	

		// A lid that is not yet in the resource list is created through makeObjectByLid, so
		// getResIndexByLid below can find it.
		int resIndex = isResAddedByLid(m_defFillPenLid);
		if(resIndex<0){
			//add to res manager
			ResManagerScript rms = this.GetComponent<ResManagerScript>();
			addToRes( rms.makeObjectByLid(m_defFillPenLid));
		}

		if(m_fillUseGround&&m_defFillPenLid.Length<1){
			//use default lid
			m_defFillPenLid = resManager.getLidByTheme(m_mapTheme,"g",null);
		}

		if(m_defFillPenLid==null){
			m_defFillPenLid=string.Empty;
		}

		// In game mode 2 the filled layer is m_mainLayer offset by the resource's own layer. For
		// example, m_mainLayer 1 and resource layer 1 fill layer 2. Otherwise only m_mainLayer is
		// filled. Every other cell gets -1.
		if(m_gameMode==2){
			for(int ll=0;ll<m_layerCount;ll++){
				for (int j = 0; j < m_height; ++j)
				{
					for (int i = 0; i < m_width; ++i)
					{						
						if(m_defFillPenLid.Length>0 && ( ll == getResLayerByLid(m_defFillPenLid)+m_mainLayer )){
							//地板
							m_layerArray [ll, i, j] =  getResIndexByLid(m_defFillPenLid);
						}else{
							m_layerArray [ll, i, j] = -1;			
						}
						m_layerInfos [ll, i, j]=null;
					}
				}
			}
		}else{
			for(int ll=0;ll<m_layerCount;ll++){
				for (int j = 0; j < m_height; ++j)
				{
					for (int i = 0; i < m_width; ++i)
					{						
						if(ll==m_mainLayer&&m_defFillPenLid.Length>0){
							//地板
							m_layerArray [ll, i, j] =  getResIndexByLid(m_defFillPenLid);
						}else{
							m_layerArray [ll, i, j] = -1;			
						}
						m_layerInfos [ll, i, j]=null;
					}
				}
			}
		}

		// The grid root sits at z 50. Each cell sprite is centred in its tile. For example, with a
		// tile width and height of 32, cell (2,1) lands at (80, 48, 50).
		m_gridRoot = new GameObject ();
		m_gridRoot.name = "grid";
		m_gridRoot.transform.position =  new Vector3 (0, 0, 50);		
		for (int j = 0; j < m_height; ++j)
		{
			for (int i = 0; i < m_width; ++i)
			{
				GameObject obj = new GameObject ();
				obj.name = "Grid" + i + "_" + j;

				SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();

				Sprite useSprite = new Sprite();

				// The "gridBg" texture is loaded for every cell, and the sprite pivot is its
				// centre.
				Texture2D texture = (Texture2D) Resources.Load("gridBg");
				useSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				sr.sprite = useSprite;
				
				obj.transform.position = new Vector3(i * m_tiledWdith+m_tiledWdith/2, j * m_tiledHeight+m_tiledHeight/2, 50);

				obj.transform.localScale = new Vector3(pixcelScale, pixcelScale, 1);
				obj.transform.parent = m_gridRoot.transform;

				m_gridObjs[i, j] = obj;
				m_gridInfos [i, j] = null;

				// Cells on a scene-block boundary have their z reduced by 56 per axis. A cell on
				// one boundary ends at z -6, and a cell on both ends at -62.
				if(i%GDataClassScript.Instance.m_sceneDefW==0){
					obj.transform.position -= new Vector3(0,0, 56);
				}
				if(j%GDataClassScript.Instance.m_sceneDefH==0){
					obj.transform.position -= new Vector3(0,0, 56);
				}
				
			}
		}
	}
	
	public void loadGroundMap(int c_type){
		if(Random.Range(0, 2)==1){
			m_mapColor="blue";
		}else{
			m_mapColor="default";
		}
		m_mapColor="y";
		m_useCustLight=false;
		
		// The integer Random.Range excludes its maximum, so the width is 50–79 and the height is
		// 40–59.
		m_width=Random.Range(50, 80);
		m_height=Random.Range(40, 60);		
		
		string[,] arr = new string[m_width,m_height];
		string[,] arrBk = new string[m_width,m_height];
		string[,] arrBuild = new string[m_width,m_height];
		
		// s starts as the smaller dimension but is reused further down to hold resource indices.
		int s = m_width;
		if(m_height<s){
			s=m_height;
		}
		
		string lidF = m_resManager.getLidByThemeRandom("Game", "f", "y");
		
		string lidG = m_resManager.getLidByThemeRandom("Game", "g", "y");
		string lidS = m_resManager.getLidByThemeRandom("Game", "g", "y");
		//for dif sand
		while(m_resManager.getMatByLid(lidG)=="w"&&m_resManager.getMatByLid(lidS)=="w"){
			Debug.Log("reset lid");
			lidS= m_resManager.getLidByThemeRandom("Game", "g", "y");
		}

		Debug.Log("lid a: "+lidF);
		Debug.Log("lid b: "+lidG);
		Debug.Log("lid c: "+lidS);
		
		// The first index runs over the width and the second over the height. Every cell starts as
		// "f".
		for(int jFill=0;jFill<m_width;jFill++){
			for(int iFelel=0;iFelel<m_height;iFelel++){
				arr[jFill,iFelel]="f";
			}
		}
		
		
		// Between 1 and 29 random cells become "g" seeds. Repeated positions give fewer distinct
		// seeds.
		int gCount = UnityEngine.Random.Range(1, 30);
		for(int se=0;se<gCount;se++){
			arr[UnityEngine.Random.Range(0,m_width),UnityEngine.Random.Range(0,m_height)]="g";
		}
		
		//make s
		for (int j = 0; j < m_width; ++j)
		{
			for (int i = 0; i < m_height; ++i)
			{
				if(arr[j,i]=="g"){
					arrBuild[j,i]= "s";
				}
			}
		}
		
		// Growth runs for 2–11 rounds. Each round works from a snapshot in arrBk, so cells turned
		// "g" this round do not spread until the next round. Each neighbour of a "g" cell is
		// converted with probability 1/2.
		gCount = UnityEngine.Random.Range(2, 12);
		for(int k=0;k<gCount;k++){
			for(int i=0;i<m_width;i++){
				for(int j=0;j<m_height;j++){
					arrBk[i,j]=arr[i,j];
				}
			}
			for(int i=0;i<m_width;i++){
				for(int j=0;j<m_height;j++){
					if(arrBk[i,j]=="g"){
						if(i-1>=0&&UnityEngine.Random.Range(0, 2)==0){
							arr[i-1,j]="g";
						}
						if(i+1<m_width&&UnityEngine.Random.Range(0, 2)==0){
							arr[i+1,j]="g";
						}
						
						if(j-1>=0&&UnityEngine.Random.Range(0, 2)==0){
							arr[i,j-1]="g";
						}
						if(j+1<m_height&&UnityEngine.Random.Range(0, 2)==0){
							arr[i,j+1]="g";
						}
					}
				}
			}
		}
		
		// When lidG equals lidS, no "s" cells are stamped or grown. arrBuild then holds only the
		// "s" seeds, so the "g" expansion pass below finds nothing.
		if(lidG!=lidS){
			//make s
			for (int j = 0; j < m_width; ++j)
			{
				for (int i = 0; i < m_height; ++i)
				{
					if(arrBuild[j,i]=="s"){
						arr[j,i]= arrBuild[j,i];
					}
				}
			}
			
			// The round count is drawn below the previous count minus 2. For example, a previous
			// count of 10 gives Range(2, 8), which is 2–7 rounds.
			gCount = UnityEngine.Random.Range(2, gCount-2);
			
			for(int k=0;k<gCount;k++){
				for(int i=0;i<m_width;i++){
					for(int j=0;j<m_height;j++){
						// arrBuild is overwritten with full snapshots of arr here. The expansion
						// pass after this block reads "g" cells from the last snapshot.
						arrBuild[i,j]=arr[i,j];
					}
				}
				for(int i=0;i<m_width;i++){
					for(int j=0;j<m_height;j++){
						if(arrBuild[i,j]=="s"){
							if(i-1>=0&&UnityEngine.Random.Range(0, 2)==0){
								arr[i-1,j]="s";
							}
							if(i+1<m_width&&UnityEngine.Random.Range(0, 2)==0){
								arr[i+1,j]="s";
							}
							
							if(j-1>=0&&UnityEngine.Random.Range(0, 2)==0){
								arr[i,j-1]="s";
							}
							if(j+1<m_height&&UnityEngine.Random.Range(0, 2)==0){
								arr[i,j+1]="s";
							}
						}
					}
				}
			}
		}



		// Every "g" cell in the snapshot turns its four neighbours in arr to "g", overwriting "s"
		// or "f".
		for (int j = 0; j < m_width; ++j)
		{
			for (int i = 0; i < m_height; ++i)
			{
				if(arrBuild[j,i]=="g"){
					if(j-1>=0){
						arr[j-1,i]="g";
					}
					if(j+1<m_width){
						arr[j+1,i]="g";
					}
					
					if(i-1>=0){
						arr[j,i-1]="g";
					}
					if(i+1<m_height){
						arr[j,i+1]="g";
					}
					
				}
			}
		}
		
		// An "f" cell with at least three in-bounds 4-neighbours that are not "f" turns its whole
		// 3×3 block into "f". A corner cell counts at most two, so it never triggers. Changes take
		// effect during the same sweep because no snapshot is used.
		for(int j=0;j<m_width;j++){
			for(int i=0;i<m_height;i++){
				if(arr[j,i]=="f"){
					int count=0;
					if(j-1>=0&&arr[j-1,i]!="f"){
						count++;
					}
					if(j+1<m_width&&arr[j+1,i]!="f"){
						count++;
					}
					if(i-1>=0&&arr[j,i-1]!="f"){
						count++;
					}
					if(i+1<m_height&&arr[j,i+1]!="f"){
						count++;
					}
					
					if(count>=3){
						if(j-1>=0&&j-1<m_width&&i>=0&&i<m_height){
							arr[j-1,i]="f";
						}
						
						if(j+1>=0&&j+1<m_width&&i>=0&&i<m_height){
							arr[j+1,i]="f";
						}
						if(j>=0&&j<m_width&&i-1>=0&&i-1<m_height){
							arr[j,i-1]="f";
						}
						if(j>=0&&j<m_width&&i+1>=0&&i+1<m_height){
							arr[j,i+1]="f";
						}	
						
						if(j-1>=0&&j-1<m_width&&i-1>=0&&i-1<m_height){
							arr[j-1,i-1]="f";
						}
						if(j+1>=0&&j+1<m_width&&i-1>=0&&i-1<m_height){
							arr[j+1,i-1]="f";
						}
						
						if(j+1>=0&&j+1<m_width&&i+1>=0&&i+1<m_height){
							arr[j+1,i+1]="f";
						}
						if(j-1>=0&&j-1<m_width&&i+1>=0&&i+1<m_height){
							arr[j-1,i+1]="f";
						}
					}
				}
			}
		}

		
		//clean g
		for(int j=0;j<m_width;j++){
			for(int i=0;i<m_height;i++){
				if(arr[j,i]=="g"){
					int count=0;
					if(j-1>=0&&arr[j-1,i]!="g"){
						count++;
					}
					if(j+1<m_width&&arr[j+1,i]!="g"){
						count++;
					}
					if(i-1>=0&&arr[j,i-1]!="g"){
						count++;
					}
					if(i+1<m_height&&arr[j,i+1]!="g"){
						count++;
					}
					
					if(count>=3){
						if(j-1>=0&&j-1<m_width&&i>=0&&i<m_height){
							arr[j-1,i]="g";
						}
						
						if(j+1>=0&&j+1<m_width&&i>=0&&i<m_height){
							arr[j+1,i]="g";
						}
						if(j>=0&&j<m_width&&i-1>=0&&i-1<m_height){
							arr[j,i-1]="g";
						}
						if(j>=0&&j<m_width&&i+1>=0&&i+1<m_height){
							arr[j,i+1]="g";
						}	
						
						if(j-1>=0&&j-1<m_width&&i-1>=0&&i-1<m_height){
							arr[j-1,i-1]="g";
						}
						if(j+1>=0&&j+1<m_width&&i-1>=0&&i-1<m_height){
							arr[j+1,i-1]="g";
						}
						
						if(j+1>=0&&j+1<m_width&&i+1>=0&&i+1<m_height){
							arr[j+1,i+1]="g";
						}
						if(j-1>=0&&j-1<m_width&&i+1>=0&&i+1<m_height){
							arr[j-1,i+1]="g";
						}
					}
				}
			}
		}
		for(int j=0;j<m_width;j++){
			for(int i=0;i<m_height;i++){
				if(arr[j,i]=="s"){
					int count=0;
					if(j-1>=0&&arr[j-1,i]!="s"){
						count++;
					}
					if(j+1<m_width&&arr[j+1,i]!="s"){
						count++;
					}
					if(i-1>=0&&arr[j,i-1]!="s"){
						count++;
					}
					if(i+1<m_height&&arr[j,i+1]!="s"){
						count++;
					}
					
					if(count>=3){
						if(j-1>=0&&j-1<m_width&&i>=0&&i<m_height){
							arr[j-1,i]="s";
						}
						
						if(j+1>=0&&j+1<m_width&&i>=0&&i<m_height){
							arr[j+1,i]="s";
						}
						if(j>=0&&j<m_width&&i-1>=0&&i-1<m_height){
							arr[j,i-1]="s";
						}
						if(j>=0&&j<m_width&&i+1>=0&&i+1<m_height){
							arr[j,i+1]="s";
						}	
						
						if(j-1>=0&&j-1<m_width&&i-1>=0&&i-1<m_height){
							arr[j-1,i-1]="s";
						}
						if(j+1>=0&&j+1<m_width&&i-1>=0&&i-1<m_height){
							arr[j+1,i-1]="s";
						}
						
						if(j+1>=0&&j+1<m_width&&i+1>=0&&i+1<m_height){
							arr[j+1,i+1]="s";
						}
						if(j-1>=0&&j-1<m_width&&i+1>=0&&i+1<m_height){
							arr[j-1,i+1]="s";
						}
					}
				}
			}
		}
		
		// Any "f" in the eight cells around an "s" becomes "g". This pass creates no "s" or "f",
		// so afterwards no "s" touches an "f", diagonals included.
		for(int j=0;j<m_width;j++){
			for(int i=0;i<m_height;i++){
				if(arr[j,i]=="s"){
					if(j-1>=0&&j-1<m_width&&i+1>=0&&i+1<m_height&&arr[j-1,i+1]=="f"){
						arr[j-1,i+1]="g";
					}
					if(j+1>=0&&j+1<m_width&&i+1>=0&&i+1<m_height&&arr[j+1,i+1]=="f"){
						arr[j+1,i+1]="g";
					}
					if(j>=0&&j<m_width&&i+1>=0&&i+1<m_height&&arr[j,i+1]=="f"){
						arr[j,i+1]="g";
					}
					if(j-1>=0&&j-1<m_width&&i>=0&&i<m_height&&arr[j-1,i]=="f"){
						arr[j-1,i]="g";
					}
					if(j+1>=0&&j+1<m_width&&i>=0&&i<m_height&&arr[j+1,i]=="f"){
						arr[j+1,i]="g";
					}	
					if(j-1>=0&&j-1<m_width&&i-1>=0&&i-1<m_height&&arr[j-1,i-1]=="f"){
						arr[j-1,i-1]="g";
					}
					if(j+1>=0&&j+1<m_width&&i-1>=0&&i-1<m_height&&arr[j+1,i-1]=="f"){
						arr[j+1,i-1]="g";
					}	
					if(j>=0&&j<m_width&&i-1>=0&&i-1<m_height&&arr[j,i-1]=="f"){
						arr[j,i-1]="g";
					}
				}
			}
		}
		

		// Clearing here, after generation, sizes every array to the new dimensions without
		// reloading the pen resources.
		clearMap(false);
		for(int j=0;j<m_width;j++){
			for(int i=m_height-1;i>=0;i--){
				if(arr[j,i]=="f"){
					arr[j,i]=lidF;
				}
				if(arr[j,i]=="g"){
					arr[j,i]=lidG;
				}
				if(arr[j,i]=="s"){
					arr[j,i]=lidS;
				}
				
				
			}
		}
		
		// Layer 0 gets lidF unless the cell is interior and all four neighbours hold lidG. Border
		// cells always get it. "g" cells get lidG on layer 1, and "s" cells get lidG on layer 1
		// plus lidS on layer 2. When lidG equals lidS, both branches run for the same cell.
		for(int j=0;j<m_width;j++){
			for(int i=m_height-1;i>=0;i--){
				int cf=0;
				if(j>=1 && j<m_width-1 && i>=1&&i<m_height-1){
					if(arr[j-1,i]!=lidG){
						cf=1;
					}
					if(arr[j+1,i]!=lidG){
						cf=1;
					}
					if(arr[j,i-1]!=lidG){
						cf=1;
					}
					if(arr[j,i+1]!=lidG){
						cf=1;
					}		
				}else{
					cf=1;
				}
				if(cf==1){
					putItemAtUseLid(j, i, lidF,0,0);				
				}
				
				if(arr[j,i]==lidG){
					putItemAtUseLid(j, i, arr[j,i],1,0);
				}
				
				if(arr[j,i]==lidS){
					putItemAtUseLid(j, i, lidG,1,0);
					putItemAtUseLid(j, i, arr[j,i],2,0);
				}
			}
		}
		
		// Decoration chances are 1 in st (8–19) for "s" items and 1 in sz (2–19) for "gr" items.
		// An item needs the cell and its four neighbours to hold the same resource index on the
		// checked layer.
		int st = UnityEngine.Random.Range(8, 20);
		int sz = UnityEngine.Random.Range(2, 20);
		for(int j=0;j<m_width;j++){
			for(int i=m_height-1;i>=0;i--){
				if(m_resManager.getMatByLid(arr[j,i])=="s"||m_resManager.getMatByLid(arr[j,i])=="g"){
					s = getResIndexByLid(arr[j,i]);
					
					if(getTiledID(1,j,i)==s
					   &&getTiledID(1,j+1,i)==s
					   &&getTiledID(1,j-1,i)==s
					   &&getTiledID(1,j,i+1)==s
					   &&getTiledID(1,j,i-1)==s
					   &&UnityEngine.Random.Range(0, st)==0)
					{
						putItemAt(j,i,"s",0);						
					}
					
				}
				
				if(m_resManager.getMatByLid(arr[j,i])=="g"){
					s = getResIndexByLid(arr[j,i]);
					
					if(getTiledID(0,j,i)==s
					   &&getTiledID(0,j+1,i)==s
					   &&getTiledID(0,j-1,i)==s
					   &&getTiledID(0,j,i+1)==s
					   &&getTiledID(0,j,i-1)==s
					   &&UnityEngine.Random.Range(0, sz)==0)
					{
						putItemAt(j,i,"gr",0);						
					}
					
					if(getTiledID(0,j,i)==s
					   &&getTiledID(0,j+1,i)==s
					   &&getTiledID(0,j-1,i)==s
					   &&getTiledID(0,j,i+1)==s
					   &&getTiledID(0,j,i-1)==s
					   &&UnityEngine.Random.Range(0, 40)==0)
					{
						putItemAt(j,i,"tree",0);						
					}
				}
				
			}
		}
		
		// fTry is shared by all 16 enemy placements and is never reset, so they have 100 attempts
		// in total. If the first placement takes all 100, the other 15 place nothing.
		int fTry = 0;
		for(int o=0;o<16;o++){
			while(fTry++<100){
				int j=UnityEngine.Random.Range(1, m_width-1);
				int i=UnityEngine.Random.Range(1, m_height-1);
				
				DrawableItemScript ti = getTiledInfo(j, i);
				if(ti&&ti.m_resSceneIndex=="f"){
					putItemAt(j,i,"e",0);				
					break;	
				}
			}
		}

		// The start cell is kept at least 8 cells from each edge, which the minimum 40×50 size
		// always allows. When placing "ship" returns null, "player" is placed instead.
		fTry = 0;
		while(fTry++<100){
			int j=UnityEngine.Random.Range(8, m_width-8);
			int i=UnityEngine.Random.Range(8, m_height-8);
			
			DrawableItemScript ti = getTiledInfo(j, i);
			if(ti&&ti.m_resSceneIndex=="f"){
				if(putItemAt(j,i,"ship",0)==null)
					putItemAt(j,i,"player",0);
				break;					
			}
		}

		// The map is saved only when both start coordinates are non-negative.
		if(GDataClassScript.Instance.m_mapStartX>=0&&GDataClassScript.Instance.m_mapStartY>=0){	
			saveToPath(m_folder + getSceneID());
		}
	}

	/// <summary>
	/// Counts the four neighbours that are off the array or differ from c_tag, giving 0–4.
	/// Short-circuiting keeps off-array cells from being indexed, so (0,0) always counts at least
	/// 2.
	/// </summary>
	public int testTiledCount(string[,] c_arr, int c_x,int c_y,int c_w,int c_h,string c_tag){
		int count=0;
		if(c_x<1 || c_arr[c_x - 1,c_y] != c_tag){
			count++;
		}
		if(c_y< 1 || c_arr[c_x,c_y - 1] != c_tag){
			count++;
		}
		if(c_x + 1> c_w - 1 || c_arr[c_x + 1,c_y] != c_tag){
			count++;
		}
		if(c_y + 1> c_h - 1 || c_arr[c_x,c_y + 1] != c_tag){
			count++;
		}
		
		return count;
	}
	
	/// <summary>
	/// Out-of-range coordinates return the fallback c_str instead of indexing the array.
	/// </summary>
	public string getTagFromArr(string[,] c_arr, int c_w,int c_h,int c_x,int c_y,string c_str){
		
		if(c_x< 0||c_x>= c_w)
			return c_str;
		
		if(c_y < 0||c_y>= c_h)
		{
			return c_str;	
		}
		
		return c_arr[c_x,c_y];	
	}

	/// <summary>
	/// Places an "e" on layer 1 on each orthogonal neighbour tagged "f". The fallback "ga" never
	/// equals "f", so off-map sides get nothing. With a 1-in-6 chance, never for "b_reward", each
	/// side is skipped on its own with probability 1/2.
	/// </summary>
	public void putEnemyToReward(string[,] c_arr, int c_w,int c_h,int c_x,int c_y,string c_item ){
		bool getCTag=true;
		bool getRTag=true;
		bool getBTag=true;
		bool getLTag=true;
		if(UnityEngine.Random.Range(0, 6)==1&&c_item!="b_reward"){
			if(UnityEngine.Random.Range(0, 2)==1){
				getCTag=false;
			}			
			if(UnityEngine.Random.Range(0, 2)==1){
				getRTag=false;
			}	
			if(UnityEngine.Random.Range(0, 2)==1){
				getBTag=false;
			}	
			if(UnityEngine.Random.Range(0, 2)==1){
				getLTag=false;
			}			
		}		
		//0:left 1:right
		
		int x= c_x - 1;
		int y= c_y;
		if(getCTag&&getTagFromArr(c_arr, c_w,c_h,x,y,"ga")== "f")
		{
			// The "direction" config is written before the item is placed, and only the two
			// horizontal neighbours receive one.
			configSet(m_mainLayer, x, y, "direction", "0");
			putItemAt(x, y, "e", 1);
		}
		
		x= c_x + 1;
		y= c_y;
		if(getRTag&&getTagFromArr(c_arr, c_w,c_h,x,y,"ga")== "f")
		{
			
			configSet(m_mainLayer, x, y, "direction", "1");
			putItemAt(x, y, "e", 1);
		}
		
		x= c_x;
		y= c_y -1;
		if(getLTag&&getTagFromArr(c_arr, c_w,c_h,x,y,"ga")== "f")
		{
			putItemAt(x, y, "e", 1);
		}
		
		x= c_x;
		y= c_y +1;
		if(getBTag&&getTagFromArr(c_arr, c_w,c_h,x,y,"ga")== "f")
		{
			putItemAt(x, y, "e", 1);
		}
	}
}
