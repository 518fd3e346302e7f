using UnityEngine;
using System.IO;
using LitJson;

/// <summary>
/// A tile or item built from one resource record (ResManagerScript.makeObject and configObj) and
/// placed on a map cell by AutoMapShowScript. It keeps the record's ids, the cell it sits on and
/// the editor flags, and draws itself from a tile sheet: a single cell, an auto-tile picked from
/// its neighbours (setTiledByArray), or a frame animation picked by setAniStatus.
/// </summary>
public class DrawableItemScript : MonoBehaviour
{
	// Anchor inside the cell; -1 (unset) is taken as left and bottom by AutoMapShowScript.
	public enum HorizontalAlign { HA_LEFT = 0, HA_CENTER = 1, HA_RIGHT = 2 }
	public enum VerticalAlign { VA_BOTTOM = 0, VA_CENTER = 1, VA_TOP = 2 }
	// The map's m_mode: 0 empty or loading, 1 edit, 2 test, 3 game, 4 side-view game.
	public enum SceneMode { SM_EMPTY = 0, SM_EDIT = 1, SM_TEST = 2, SM_GAME = 3, SM_SIDE_GAME = 4 }
	// m_physics: with On the Rigidbody2D is dynamic in play.
	public enum DefPhysics { Off = 0, On = 1 }

	//------------------ ids (from the resource record)
	public string m_lid = string.Empty;
	public string m_resSceneIndex = string.Empty;//record "id": "f" floor, "c" coin, "e" ...
	public string m_type = string.Empty;//ground, box, enemy, player, reward, image ...
	public string m_resTheme = string.Empty;
	public string m_resType = string.Empty;//tex, texPro, sound, pre, preTex
	public string m_texType = string.Empty;//sheet layout: 1x1, 5x5, 3x2, 1x3, 3x1, s, ani
	public string m_mat = string.Empty;
	public string m_note = string.Empty;
	public string m_itemLid = string.Empty;
	public string m_color = string.Empty;
	//------------------ grid
	public int m_layer = 0;//layer offset from the map's main layer
	public int m_atLayer = 0;
	public int m_atX = 0;
	public int m_atY = 0;
	public int m_startTiledX = 0;
	public int m_startTiledY = 0;
	public int m_sceneMode = 0;//SceneMode
	public int m_holdLeft = 0;//extra cells the item covers around its own cell
	public int m_holdRight = 0;
	public int m_holdTop = 0;
	public int m_holdBottom = 0;
	public int m_hAlign = -1;//HorizontalAlign
	public int m_vAlign = -1;//VerticalAlign
	public int m_tiledX = 0;//cell of an "s" sheet
	public int m_tiledY = 0;
	public AutoMapShowScript m_map;
	public ResManagerScript m_resManager;
	public Vector3 m_posAddr = Vector3.zero;
	public Vector2 m_pivot = new Vector2(0.5f, 0.5f);
	//------------------ flags
	public int m_physics = 0;//DefPhysics
	public int m_canRotate = 0;
	public int m_autoRotate = 0;
	public int m_canUsePenSize = 0;
	public int m_canChangeDirection = 0;
	public int m_direction = 0;
	public int m_canTimer = 0;
	public int m_timerMode = 0;
	public int m_canSpeedScale = 0;
	public int m_mulRes = 0;//other records with the same theme and id
	public int m_netObj = 0;
	public float m_speedScale = 1;
	public float m_price = 0;
	public bool m_replaceMode = false;
	public bool m_replaceSameTypeMode = false;
	public long m_lastUpdate = 0;
	//------------------ render
	public Sprite m_iconImage;
	public SpriteRenderer m_sr;
	public SpriteRenderer m_bottomSr;
	public Texture2D m_tex;
	public Vector2 m_curSpeed;//set by the mover while jumping: y < 0 picks the jump-down animation
	//------------------ animation
	public int m_aniStatus = 0;
	public string m_standAniJson;
	public string m_walkAniJson;
	public string m_runAniJson;
	public string m_jumpAniJson;
	public string m_jumpDownAniJson;
	public string m_attackAniJson;
	public string m_unattackAniJson;
	public string m_endAniJson;
	public string m_workAniJson;
	public string m_speelAniJson;
	public string m_excavateAniJson;
	public string m_showAniJson;
	public JsonData m_attackAniInfo;//parsed m_attackAniJson, null without one
	public JsonData m_endAniInfo;//parsed m_endAniJson, null without one

	// Cell size in pixels of the tile sheet; 0 takes the whole texture as one cell.
	[SerializeField]
	private int m_cellW = 0;
	[SerializeField]
	private int m_cellH = 0;
	private GameObject m_noteObj;
	// The animation being played: the status it was picked for, its JSON text and parsed data.
	private int m_playStatus = -1;
	private string m_playJson;
	private JsonData m_ani;
	private int m_frame = 0;
	private int m_timer = 0;
	private bool m_aniDone = false;

	// 5x5 sheet: the cell for each position AutoMapShowScript.getTiledPos returns. 1 to 9 are the
	// 3x3 block in the top-left (1 top-left ... 9 bottom-right), 10 to 13 the inner corners in the
	// 2x2 block to its right (placed where the missing diagonal is), 0 a lone tile. Rows count
	// from the bottom of the texture, as getTiled does.
	static readonly int[] s_5x5X = { 4, 0, 1, 2, 0, 1, 2, 0, 1, 2, 4, 3, 3, 4 };
	static readonly int[] s_5x5Y = { 1, 4, 4, 4, 3, 3, 3, 2, 2, 2, 3, 3, 4, 4 };

	void Start ()
	{
		// A copy made by Instantiate may come without the parsed data.
		loadAniInfo();
	}

	/// <summary>
	/// Runs last in configObj, once the record's fields and animation JSON are set.
	/// </summary>
	public void startL ()
	{
		if (m_sr == null) {
			m_sr = GetComponent<SpriteRenderer>();
		}
		loadAniInfo();
		m_aniStatus = 0;
		m_playStatus = -1;
		m_playJson = null;
		m_ani = null;
	}

	void loadAniInfo ()
	{
		m_attackAniInfo = parseAni(m_attackAniJson);
		m_endAniInfo = parseAni(m_endAniJson);
	}

	static JsonData parseAni (string c_json)
	{
		if (c_json == null || c_json.Length == 0) {
			return null;
		}
		return JsonMapper.ToObject(c_json);
	}

	/// <summary>
	/// Loads the tile sheet: from the file system when c_fromServer is 1 (a downloaded resource),
	/// otherwise from Resources. c_w and c_h are the cell size in pixels.
	/// </summary>
	public void loadFromTiledImage (string c_file, string c_texType, int c_w, int c_h, int c_fromServer)
	{
		m_texType = c_texType;
		m_cellW = c_w;
		m_cellH = c_h;
		Texture2D tex = null;
		if (c_fromServer == 1) {
			byte[] bytes = File.ReadAllBytes(c_file);
			tex = new Texture2D(1, 1);
			tex.LoadImage(bytes);
			// Point filtering keeps pixel-art tiles sharp when scaled.
			tex.filterMode = FilterMode.Point;
			tex.Apply();
		} else {
			tex = (Texture2D)Resources.Load(c_file, typeof(Texture2D));
		}
		m_tex = tex;
	}

	/// <summary>
	/// The sprite of cell (c_cx, c_cy) of the sheet, rows counted from the bottom of the texture;
	/// null without a texture or outside it.
	/// </summary>
	public Sprite getTiled (int c_cx, int c_cy)
	{
		if (m_tex == null) {
			return null;
		}
		int w = m_cellW > 0 ? m_cellW : m_tex.width;
		int h = m_cellH > 0 ? m_cellH : m_tex.height;
		if (c_cx < 0 || c_cy < 0 || (c_cx + 1) * w > m_tex.width || (c_cy + 1) * h > m_tex.height) {
			return null;
		}
		return Sprite.Create(m_tex, new Rect(c_cx * w, c_cy * h, w, h), m_pivot);
	}

	void setSprite (Sprite c_sprite)
	{
		if (c_sprite == null) {
			return;
		}
		if (m_sr == null) {
			m_sr = GetComponent<SpriteRenderer>();
		}
		if (m_sr == null) {
			m_sr = gameObject.AddComponent<SpriteRenderer>();
		}
		m_sr.sprite = c_sprite;
	}

	/// <summary>
	/// Shows a copy placed in the scene: the resource objects are built hidden. An item drawn
	/// from a sheet starts with its icon until setTiledByArray or an animation picks its cell.
	/// </summary>
	public void showThis ()
	{
		gameObject.SetActive(true);
		if (m_sr == null) {
			m_sr = GetComponent<SpriteRenderer>();
		}
		if (m_tex != null && (m_sr == null || m_sr.sprite == null)) {
			setSprite(m_iconImage);
		}
	}

	/// <summary>
	/// Picks this cell's tile from the sheet by which of its neighbours on c_layer hold the same
	/// resource c_value. c_mode 1 marks a cell that AutoMapShowScript found to be a one-tile strip
	/// or a crossing, which a 5x5 sheet draws as a lone tile.
	/// </summary>
	public void setTiledByArray (AutoMapShowScript c_map, int c_layer, int c_x, int c_y, int c_value, int c_mode)
	{
		m_map = c_map;
		if (m_tex == null || c_map == null) {
			return;
		}
		bool left = c_map.getTiledID(c_layer, c_x - 1, c_y) == c_value;
		bool right = c_map.getTiledID(c_layer, c_x + 1, c_y) == c_value;
		bool top = c_map.getTiledID(c_layer, c_x, c_y + 1) == c_value;
		bool bottom = c_map.getTiledID(c_layer, c_x, c_y - 1) == c_value;
		// Column in a 3-wide row: left end, middle, right end; a lone tile takes the middle.
		int col = (left == right) ? 1 : (right ? 0 : 2);
		Sprite s = null;
		if (m_texType == "5x5") {
			int pos = (c_mode == 1) ? 0 : c_map.getTiledPos(c_layer, c_x, c_y, c_value);
			s = getTiled(s_5x5X[pos], s_5x5Y[pos]);
		} else if (m_texType == "3x2") {
			// Top row for the surface (nothing above), bottom row for the fill.
			s = getTiled(col, top ? 0 : 1);
		} else if (m_texType == "3x1") {
			s = getTiled(col, 0);
		} else if (m_texType == "1x3") {
			// Top, middle, bottom piece of a column; a lone tile takes the top.
			s = getTiled(0, !top ? 2 : (bottom ? 1 : 0));
		} else if (m_texType == "1x1") {
			s = getTiled(0, 0);
		} else if (m_texType == "s") {
			s = getTiled(m_tiledX, m_tiledY);
		}
		setSprite(s);
	}

	/// <summary>
	/// After the editor paints this item: rebuilds the map's tool buttons, which offer the pen
	/// size only for items that allow it.
	/// </summary>
	public void showMenus ()
	{
		if (m_map && m_sceneMode == (int)SceneMode.SM_EDIT) {
			m_map.showToolsMenu();
		}
	}

	public void clearNoteObj ()
	{
		if (m_noteObj) {
			Destroy(m_noteObj);
		}
		m_noteObj = null;
	}

	/// <summary>
	/// In the editor a cell that carries a note text (ShowTextDlgScript) gets the note tag above
	/// it, as noteTagScript places it.
	/// </summary>
	public void updateNoteObj ()
	{
		clearNoteObj();
		ShowTextDlgScript stds = GetComponent<ShowTextDlgScript>();
		if (stds == null || stds.m_text == null || stds.m_text.Length == 0) {
			return;
		}
		GameObject tagObj = (GameObject)Resources.Load("item/ui/noteTag/noteTagpre");
		if (tagObj == null) {
			return;
		}
		m_noteObj = Instantiate(tagObj);
		m_noteObj.transform.position = transform.position + new Vector3(1, 2, -0.01f);
		m_noteObj.transform.parent = transform;
	}

	public void setAniStatus (e_AniStatus c_status)
	{
		setAniStatus((int)c_status);
	}

	/// <summary>
	/// 0 stand, 1 walk (run), 2 jump (jump down while falling), 3 attack, 4 unattack, 5 end,
	/// 6 work, 7 speel, 8 excavate, 9 show. Setting the status that is playing changes nothing;
	/// a status without its animation plays the stand one.
	/// </summary>
	public void setAniStatus (int c_status)
	{
		m_aniStatus = c_status;
		selectAni();
	}

	string getAniJson (int c_status)
	{
		string json = null;
		switch (c_status) {
		case 0: json = m_standAniJson; break;
		case 1: json = isEmpty(m_walkAniJson) ? m_runAniJson : m_walkAniJson; break;
		case 2: json = (m_curSpeed.y < 0 && !isEmpty(m_jumpDownAniJson)) ? m_jumpDownAniJson : m_jumpAniJson; break;
		case 3: json = m_attackAniJson; break;
		case 4: json = m_unattackAniJson; break;
		case 5: json = m_endAniJson; break;
		case 6: json = m_workAniJson; break;
		case 7: json = m_speelAniJson; break;
		case 8: json = m_excavateAniJson; break;
		case 9: json = m_showAniJson; break;
		}
		if (isEmpty(json)) {
			json = m_standAniJson;
		}
		return json;
	}

	static bool isEmpty (string c_str)
	{
		return c_str == null || c_str.Length == 0;
	}

	void selectAni ()
	{
		m_playStatus = m_aniStatus;
		string json = getAniJson(m_aniStatus);
		if (json == m_playJson) {
			return;
		}
		m_playJson = json;
		m_ani = parseAni(json);
		m_frame = 0;
		m_timer = 0;
		m_aniDone = false;
		showFrame();
	}

	int aniInt (string c_key, int c_def)
	{
		if (m_ani.Contains(c_key) && m_ani[c_key] != null) {
			return (int)m_ani[c_key];
		}
		return c_def;
	}

	/// <summary>
	/// Frame i of an animation (as ResManagerScript.addAni writes it) is the sheet cell x + i, y;
	/// with "l" above 0 the frames wrap after l cells onto the row below. Commands whose "i" is
	/// the frame are sent to the object as onAniCommand.
	/// </summary>
	void showFrame ()
	{
		if (m_ani == null) {
			return;
		}
		int len = aniInt("l", 0);
		int cx = aniInt("x", 0) + (len > 0 ? m_frame % len : m_frame);
		int cy = aniInt("y", 0) - (len > 0 ? m_frame / len : 0);
		setSprite(getTiled(cx, cy));
		if (m_ani.Contains("commands") && m_ani["commands"] != null && m_ani["commands"].IsArray) {
			JsonData cmds = m_ani["commands"];
			for (int i = 0; i < cmds.Count; i++) {
				if ((int)cmds[i]["i"] == m_frame) {
					gameObject.SendMessage("onAniCommand", cmds[i]["c"].ToString(), SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Each frame shows for "t" updates and the last one for "twe"; then a "loop" animation starts
	/// again, and one with "dwe" 1 removes the object.
	/// </summary>
	void Update ()
	{
		// The status may be set straight (NetworkCharacterScript), and a jump turns into a fall.
		if (m_aniStatus != m_playStatus || m_aniStatus == 2) {
			selectAni();
		}
		if (m_ani == null || m_aniDone) {
			return;
		}
		int count = aniInt("s", 1);
		m_timer++;
		if (m_timer < (m_frame >= count - 1 ? aniInt("twe", 8) : aniInt("t", 8))) {
			return;
		}
		m_timer = 0;
		if (m_frame < count - 1) {
			m_frame++;
			showFrame();
		} else if (aniInt("loop", 1) == 1) {
			m_frame = 0;
			showFrame();
		} else {
			m_aniDone = true;
			if (aniInt("dwe", 0) == 1) {
				Destroy(gameObject);
			}
		}
	}
}
