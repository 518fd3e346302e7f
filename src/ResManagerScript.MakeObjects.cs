/*
 * Builds inactive Unity GameObjects from resource rows held in m_list, a list of string
 * dictionaries, and reads and writes typed values stored in those rows. makeObjectByLid,
 * makeObjectAndSetGroup and the static getGameObjectByLid all lead into makeObject(int), which
 * branches on the row's restype to build a sprite object, a prefab instance or an audio object,
 * then passes it to configObj. getInt, getFloat and getString try a plain column first and fall
 * back to the JSON text in the row's "info" column, and the set methods rewrite that same JSON
 * text. getTexInRes and getIconInRes return a texture or sprite for a row without instantiating an
 * object.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using LitJson;

public partial class ResManagerScript : MonoBehaviour {


	/// <summary>
	/// Returns the object for the first row whose "lid" equals c_lid, or null when no row matches;
	/// later rows with the same lid are never reached. A row without a "lid" key yields null here,
	/// so it can only match a null c_lid.
	/// </summary>
	public GameObject makeObjectByLid(string c_lid)
	{
		loadRes();
		for(int i = 0 ; i < m_list.Count ; i++)
		{
			Dictionary<string, string> item = m_list[i];
			string lid = string.Empty;
			item.TryGetValue("lid", out lid);
			if(lid ==c_lid)
			{
				return makeObject(i);
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a new object for row c_index, or returns null for an out-of-range index or a restype
	/// other than tex, texPro, sound, pre and preTex. Every object it builds carries a
	/// DrawableItemScript filled from the row and goes through configObj before it is returned.
	/// </summary>
	public GameObject makeObject(int c_index)
	{
		loadRes();
		if(c_index < 0 || c_index >= m_list.Count)
		{
			return null;
		}
		Dictionary<string, string> item = m_list[c_index];
		string lid = string.Empty;
		string theme = string.Empty;
		string id = string.Empty;
		string type = string.Empty;
		string layer = string.Empty;
		string locale = string.Empty;
		string restype = string.Empty;
		string parameter = string.Empty;
		string parameterB = string.Empty;
		string parameterC = string.Empty;
		string file = string.Empty;
		string price = string.Empty;

		// TryGetValue writes null into its out argument when the key is absent, so a missing
		// column leaves its local null, not empty; the later Length and Parse calls on values such
		// as price and layer need those columns present.
		item.TryGetValue("lid", out lid);
		item.TryGetValue("theme", out theme);
		item.TryGetValue("id", out id);
		item.TryGetValue("type", out type);
		item.TryGetValue("layer", out layer);
		item.TryGetValue("locale", out locale);
		item.TryGetValue("restype", out restype);
		item.TryGetValue("parametera", out parameter);
		item.TryGetValue("parameterb", out parameterB);
		item.TryGetValue("parameterc", out parameterC);
		item.TryGetValue("file", out file);
		item.TryGetValue("price", out price);

		// getInt takes "w" and "h" from the column or else from the info JSON, and gives 0 when
		// neither has them; they are the tile size passed to loadFromTiledImage.
		int w = getInt(c_index, "w");
		int h = getInt(c_index, "h");

		if(restype == "tex")
		{
			// parameterc is parsed as a float and used for both x and y scale: "2.5" makes the
			// object 2.5 times larger in x and y, while z stays 1.
			var img =  (GameObject)new GameObject();
			img.transform.localScale = new Vector3(
				float.Parse(parameterC), 
				float.Parse(parameterC),
				1);
			img.transform.parent = this.transform;
			var comp = img.AddComponent<DrawableItemScript>();
			
			comp.m_resManager = this;
			comp.m_resTheme = theme;
			// Each type maps to a physics layer and a tag equal to m_type. Several types share a
			// layer: owground, bground and box use "box", and reward, ore and oreItem use
			// "reward". Any unlisted type becomes "image" on Default. Every branch parses the
			// "layer" column as an int into m_layer, and the tags must be defined in the project
			// for Unity to accept them.
			if(type== "owground")
			{
				img.layer = LayerMask.NameToLayer("box");
				comp.m_type = "owground";
				img.tag = "owground";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "bground")
			{
				img.layer = LayerMask.NameToLayer("box");
				comp.m_type = "bground";
				img.tag = "bground";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "box")
			{
				img.layer = LayerMask.NameToLayer("box");
				comp.m_type = "box";
				img.tag = "box";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "ground")
			{
				img.layer = LayerMask.NameToLayer("ground");
				comp.m_type = "ground";
				img.tag = "ground";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "reward")
			{
				img.layer = LayerMask.NameToLayer("reward");
				comp.m_type = "reward";
				img.tag = "reward";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "ore")
			{
				img.layer = LayerMask.NameToLayer("reward");
				comp.m_type = "ore";
				img.tag = "ore";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "oreItem")
			{
				img.layer = LayerMask.NameToLayer("reward");
				comp.m_type = "oreItem";
				img.tag = "oreItem";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "water")
			{
				img.layer = LayerMask.NameToLayer("Default");
				comp.m_type = "water";
				img.tag = "water";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "tree")
			{
				img.layer = LayerMask.NameToLayer("Default");
				comp.m_type = "tree";
				img.tag = "tree";
				comp.m_layer = int.Parse(layer);
			}
			else
			{
				img.layer = LayerMask.NameToLayer("Default");
				comp.m_type = "image";
				img.tag = "image";
				comp.m_layer = int.Parse(layer);
			}
			comp.m_resSceneIndex = id;
			if(price.Length>0)
			{
				comp.m_price = float.Parse(price);
			}

			// Locale "server" passes 1 as the last argument, and every other locale, including a
			// missing one, passes 0.
			if(locale == "server")
			{
				comp.loadFromTiledImage(file, parameter, w, h, 1);
			}else
			{
				comp.loadFromTiledImage(file, parameter, w, h, 0);
			}
			// These checks read m_texType only after loadFromTiledImage has run. 1x1 takes tile
			// (0,0), 5x5 takes (4,1), 3x2 and 3x1 take (1,0), and 1x3 takes (0,1); any other value
			// leaves m_iconImage unchanged.
			if(comp.m_texType == "1x1")
			{
				comp.m_iconImage = comp.getTiled(0,0);
			}
			if(comp.m_texType == "5x5")
			{
				comp.m_iconImage = comp.getTiled(4,1);
			}
			if(comp.m_texType == "3x2")
			{
				comp.m_iconImage = comp.getTiled(1,0);
			}
			if(comp.m_texType == "1x3")
			{
				comp.m_iconImage = comp.getTiled(0,1);
			}
			if(comp.m_texType == "3x1")
			{
				comp.m_iconImage = comp.getTiled(1,0);
			}
			
			// The object is returned inactive, so the caller must activate it before it is shown
			// or its scripts update.
			img.SetActive(false);
			comp.m_lid = lid;
			comp.m_resType = restype;
			// Pen size is enabled for every scene index except "o"; in this branch m_resSceneIndex
			// has already been set from the id column.
			if(comp.m_resSceneIndex != "o")
			{
				comp.m_canUsePenSize = 1;
			}
			item.TryGetValue("mat", out comp.m_mat);

			string temp = string.Empty;
			
			// tiledX and tiledY are optional. An absent or empty value keeps the component's
			// current tile index, and when m_texType is "s" these indices select the icon tile.
			item.TryGetValue("tiledX", out temp);
			if(temp != null && temp.Length > 0)
			{
				comp.m_tiledX = int.Parse(temp);
			}
			item.TryGetValue("tiledY", out temp);
			if(temp != null && temp.Length > 0)
			{
				comp.m_tiledY = int.Parse(temp);

			}
			if(comp.m_texType == "s")
			{
				comp.m_iconImage = comp.getTiled(comp.m_tiledX, comp.m_tiledY);
			}

			item.TryGetValue("note", out comp.m_note);

			configObj(img, c_index);
			return img;
		}
		else if (restype == "texPro")
		{
			var img =  (GameObject)new GameObject();
			// In texPro rows parameterc is parsed as an integer rather than the float used for tex
			// rows, and the scale defaults to 1 when the value is empty or missing.
			if (parameterC!=null && parameterC.Length>0)
				img.transform.localScale = new Vector3(
					int.Parse(parameterC), 
					int.Parse(parameterC),
					1);
			else
				img.transform.localScale = new Vector3(
					1, 
					1,
					1);
			img.transform.parent = this.transform;
			var comp = img.AddComponent<DrawableItemScript>();
			
			comp.m_resManager = this;
			comp.m_resTheme = theme;
			// When neither pivot column nor info key is set, getFloat returns 0.5 for pivotX and 0
			// for pivotY, giving a bottom-centre pivot of (0.5, 0).
			comp.m_pivot = new Vector2(getFloat(c_index, "pivotX"), getFloat(c_index, "pivotY"));
			// A player also gets PlayerScript with a dust effect loaded from Resources,
			// replace-same-type mode, physics enabled and a z offset of -0.1.
			if(type == "player")
			{
				img.layer = LayerMask.NameToLayer("player");
				comp.m_type = "player";
				img.tag = "Player";
				comp.m_layer = int.Parse(layer);
				var comp2 = img.AddComponent<PlayerScript>();
				comp2.m_runDust = (GameObject)Resources.Load("effect/smokeA");
				comp.m_replaceSameTypeMode = true;
				comp.m_posAddr = new Vector3(0, 0, -0.1f);
				comp.m_physics = 1;

				// A child object carries the player's physics. The kinematic Rigidbody2D is moved
				// by scripts rather than by gravity or forces. The trigger circle (radius 1.8,
				// offset (-0.19, 0.8)) reports overlaps to GetRewardTriggerScript instead of
				// colliding, and the child shares the Player tag and layer.
				GameObject rigidbodyObj = new GameObject();
				rigidbodyObj.transform.position = img.transform.position;
				rigidbodyObj.transform.parent = img.transform;
				rigidbodyObj.tag = "Player";
				rigidbodyObj.layer = LayerMask.NameToLayer("player"); ;
				Rigidbody2D rigidbody = rigidbodyObj.AddComponent<Rigidbody2D>();
				rigidbody.isKinematic = true;

				CircleCollider2D ccc = rigidbodyObj.AddComponent<CircleCollider2D>();
				ccc.radius = 1.8f;
				ccc.offset = new Vector2(-0.19f, 0.8f);
				ccc.isTrigger = true;

				rigidbodyObj.AddComponent<GetRewardTriggerScript>();
			}
			else if(type== "owground")
			{
				img.layer = LayerMask.NameToLayer("box");
				comp.m_type = "owground";
				img.tag = "owground";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "bground")
			{
				img.layer = LayerMask.NameToLayer("box");
				comp.m_type = "bground";
				img.tag = "bground";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "box")
			{
				img.layer = LayerMask.NameToLayer("box");
				comp.m_type = "box";
				img.tag = "box";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "enemy")
			{
				// Enemies enable m_physics like the player, but no rigidbody child is created for
				// them here.
				img.layer = LayerMask.NameToLayer("enemy");
				comp.m_type = "enemy";
				img.tag = "enemy";
				comp.m_layer = int.Parse(layer);
				comp.m_physics = 1;
			}
			else if(type == "playerSlug")
			{
				// Player and enemy slugs share m_type and tag "slug", so only their physics layer
				// tells them apart.
				img.layer = LayerMask.NameToLayer("playerSlug");
				comp.m_type = "slug";
				img.tag = "slug";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "enemySlug")
			{
				img.layer = LayerMask.NameToLayer("enemySlug");
				comp.m_type = "slug";
				img.tag = "slug";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "ground")
			{
				img.layer = LayerMask.NameToLayer("ground");
				comp.m_type = "ground";
				img.tag = "ground";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "reward")
			{
				img.layer = LayerMask.NameToLayer("reward");
				comp.m_type = "reward";
				img.tag = "reward";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "ore")
			{
				img.layer = LayerMask.NameToLayer("reward");
				comp.m_type = "ore";
				img.tag = "ore";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "oreItem")
			{
				img.layer = LayerMask.NameToLayer("reward");
				comp.m_type = "oreItem";
				img.tag = "oreItem";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "water")
			{
				img.layer = LayerMask.NameToLayer("Default");
				comp.m_type = "water";
				img.tag = "water";
				comp.m_layer = int.Parse(layer);
			}
			else if(type == "tree")
			{
				img.layer = LayerMask.NameToLayer("Default");
				comp.m_type = "tree";
				img.tag = "tree";
				comp.m_layer = int.Parse(layer);
			}
			else
			{
				img.layer = LayerMask.NameToLayer("Default");
				comp.m_type = "image";
				img.tag = "image";
				comp.m_layer = int.Parse(layer);
			}
			comp.m_lid = lid;
			comp.m_resType = restype;
			if(comp.m_resSceneIndex != "o")
			{
				comp.m_canUsePenSize = 1;
			}
			item.TryGetValue("mat", out comp.m_mat);

			string temp = string.Empty;
			
			item.TryGetValue("tiledX", out temp);
			if(temp != null && temp.Length > 0)
			{
				comp.m_tiledX = int.Parse(temp);
			}
			item.TryGetValue("tiledY", out temp);
			if(temp != null && temp.Length > 0)
			{
				comp.m_tiledY = int.Parse(temp);
				
			}

			if(comp.m_texType == "s")
			{
				comp.m_iconImage = comp.getTiled(comp.m_tiledX, comp.m_tiledY);
			}

			item.TryGetValue("note", out comp.m_note);
			
			// Here configObj runs before the scene index, price and tiled image are set, so it
			// sees the component without them.
			configObj(img, c_index);
			comp.m_resSceneIndex = id;
			if(price.Length>0)
			{
				comp.m_price = float.Parse(price);
			}
			
			if(locale == "server")
			{
				comp.loadFromTiledImage(file, parameter, w, h, 1);
			}else
			{
				comp.loadFromTiledImage(file, parameter, w, h, 0);
			}
			if(comp.m_texType == "1x1")
			{
				comp.m_iconImage = comp.getTiled(0,0);
			}
			if(comp.m_texType == "5x5")
			{
				comp.m_iconImage = comp.getTiled(4,1);
			}
			if(comp.m_texType == "3x2")
			{
				comp.m_iconImage = comp.getTiled(1,0);
			}
			if(comp.m_texType == "1x3")
			{
				comp.m_iconImage = comp.getTiled(0,1);
			}
			if(comp.m_texType == "3x1")
			{
				comp.m_iconImage = comp.getTiled(1,0);
			}
			
			img.SetActive(false);
			
			return img;
		}
		else if(restype == "sound")
		{
			// A sound object gets a DrawableItemScript and an AudioSource, but no m_resManager,
			// and it is not deactivated before it is returned.
			var img =  (GameObject)new GameObject();
			img.transform.parent = this.transform;
			var comp = img.AddComponent<DrawableItemScript>();

			comp.m_resTheme = theme;
			comp.m_resSceneIndex = id;
			if(price.Length>0)
			{
				comp.m_price = float.Parse(price);
			}

			AudioSource audioSource = img.AddComponent<AudioSource>();
			// For "server" locale the file is read from disk as WAV bytes and turned into a mono,
			// non-streamed clip with the WAV's sample count and frequency, filled from the left
			// channel only. Other locales load an AudioClip from Resources by path.
			if(locale == "server")
			{
				FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
				int len = (int)fs.Length;
				byte[] buf = new byte[len];
				int lenActual = fs.Read(buf, 0, buf.Length);
				
				WWUtils.Audio.WAV wav = new WWUtils.Audio.WAV(buf);
				Debug.Log(wav);
				AudioClip audioClip = AudioClip.Create("testSound", wav.SampleCount, 1, wav.Frequency, false, false);
				audioClip.SetData(wav.LeftChannel, 0);
				
				audioSource.clip = audioClip;
				fs.Close();
			}
			else
			{
				audioSource.clip = (AudioClip)Resources.Load(file, typeof(AudioClip));
			}
			// Playback is left to callers, because the clip neither loops nor starts on awake.
			audioSource.loop = false;
			audioSource.playOnAwake = false;
			comp.m_lid = lid;
			comp.m_resType = restype;
			if(comp.m_resSceneIndex != "o")
			{
				comp.m_canUsePenSize = 1;
			}
			item.TryGetValue("mat", out comp.m_mat);
			
			string temp = string.Empty;
			
			item.TryGetValue("tiledX", out temp);
			if(temp != null && temp.Length > 0)
			{
				comp.m_tiledX = int.Parse(temp);
			}
			item.TryGetValue("tiledY", out temp);
			if(temp != null && temp.Length > 0)
			{
				comp.m_tiledY = int.Parse(temp);
				
			}
			if(comp.m_texType == "s")
			{
				comp.m_iconImage = comp.getTiled(comp.m_tiledX, comp.m_tiledY);
			}
			
			item.TryGetValue("note", out comp.m_note);

			configObj(img, c_index);
			return img;
		}
		else if(restype == "pre")
		{
			// file must name a prefab under a Resources folder, since Resources.Load returns null
			// for a missing path. The copy is not parented under the manager.
			var img = (GameObject)Resources.Load(file);
			img = Instantiate(img);
			DrawableItemScript comp = img.GetComponent<DrawableItemScript>();
			
			if(comp == null)
			{
				comp = img.AddComponent<DrawableItemScript>();
			}
			
			// Row values override the prefab's DrawableItemScript only when they are non-empty, so
			// an empty type, theme, id, layer or price keeps the prefab's value. lid, restype and
			// mat are always written.
			if(type.Length > 0)
			{
				comp.m_type = type;
			}
			if(theme.Length > 0)
			{
				comp.m_resTheme = theme;
			}
			if(id.Length > 0)
			{
				comp.m_resSceneIndex = id;
			}
			if(layer.Length > 0)
			{
				comp.m_layer = int.Parse(layer);
			}
			if(price.Length>0)
			{
				comp.m_price = float.Parse(price);
			}
			comp.m_lid = lid;

			img.SetActive(false);

			comp.m_resType = restype;
			item.TryGetValue("mat", out comp.m_mat);
			
			// The row's note is used only when the prefab has none.
			if(comp.m_note == null || comp.m_note.Length <1 )
			{
				item.TryGetValue("note", out comp.m_note);
			}

			configObj(img, c_index);
			return img;
		}
		else if(restype == "preTex")
		{
			var img = (GameObject)Resources.Load(file);
			img = Instantiate(img);
			DrawableItemScript comp = img.GetComponent<DrawableItemScript>();
			
			if(comp == null)
			{
				comp = img.AddComponent<DrawableItemScript>();
			}
			
			if(type.Length > 0)
			{
				comp.m_type = type;
			}
			if(theme.Length > 0)
			{
				comp.m_resTheme = theme;
			}
			if(id.Length > 0)
			{
				comp.m_resSceneIndex = id;
			}
			if(layer.Length > 0)
			{
				comp.m_layer = int.Parse(layer);
			}
			if(price.Length>0)
			{
				comp.m_price = float.Parse(price);
			}
			comp.m_lid = lid;
			
			img.SetActive(false);
			
			comp.m_resType = restype;
			item.TryGetValue("mat", out comp.m_mat);
			
			if(comp.m_note == null || comp.m_note.Length <1 )
			{
				item.TryGetValue("note", out comp.m_note);
			}
			// This differs from the pre branch only here: when the prefab has no icon and
			// m_texType is "s", an icon is taken from the stored tile indices.
			if(comp.m_iconImage == null)
			{
				if(comp.m_texType == "s")
				{
					comp.m_iconImage = comp.getTiled(comp.m_tiledX, comp.m_tiledY);
				}
				
			}
			configObj(img, c_index);
			return img;
		}

		return null;
	}
	
	/// <summary>
	/// This overload returns null for any theme and id.
	/// </summary>
	public GameObject makeObject(string c_theme, string c_id)
	{
		return null;
	}

	/// <summary>
	/// Builds row c_index, then adds to m_mulRes one for each other row with the same scene id
	/// whose theme contains the built theme as a substring. With built theme "forest", id "3" and
	/// lid "a", a row with "forest2", "3", "b" counts, but one with lid "a" does not. Rows missing
	/// theme or id are skipped.
	/// </summary>
	public GameObject makeObjectAndSetGroup(int c_index)
	{
		GameObject go = makeObject(c_index);
		if(go == null)
		{
			return null;
		}
		DrawableItemScript comp = go.GetComponent<DrawableItemScript>();
		loadRes();
		for(int i = 0 ; i < m_list.Count ; i++)
		{
			Dictionary<string, string> item = m_list[i];
			string theme = string.Empty;
			item.TryGetValue("theme", out theme);
			string id = string.Empty;
			item.TryGetValue("id", out id);
			string lid = string.Empty;
			item.TryGetValue("lid", out lid);
			if(lid == null) lid = string.Empty;
			if(theme != null && id != null)
			{
				// IndexOf returns 0 for an empty string, so an empty m_resTheme matches every
				// row's theme.
				if(theme.IndexOf(comp.m_resTheme) >= 0 && id == comp.m_resSceneIndex && lid != comp.m_lid)
				{
					comp.m_mulRes ++;
				}
			}
		}
		return go;
	}

	/// <summary>
	/// Finds the scene object named "MapEditor" (GameObject.Find sees only active objects), takes
	/// its ResManagerScript and builds by lid. It returns null when either the object or the script
	/// is absent.
	/// </summary>
	public static GameObject getGameObjectByLid(string c_lid)
	{
		var resMgrObj = GameObject.Find( "MapEditor" );		
		if(resMgrObj)
		{	
			var resMgr = resMgrObj.GetComponent<ResManagerScript>();
			if(resMgr)
			{
				return resMgr.makeObjectByLid(c_lid);
			}
		}
		return null;
	}

	/// <summary>
	/// Writes an integer into the row's info JSON. When c_setArr is false it sets or adds the
	/// top-level key. Otherwise it updates only the info.array elements that already hold a
	/// non-null c_key and adds the key nowhere. A null m_list makes this a no-op, and c_index must
	/// be a valid row index.
	/// </summary>
	public void setInt(int c_index, string c_key, int c_value, bool c_setArr=false)
	{
		if(m_list == null)
			return;
		Dictionary<string, string> item = m_list[c_index];
		string info = string.Empty;
		item.TryGetValue("info",out  info);
		if(info == null) info = string.Empty;
		JsonData data = JsonMapper.ToObject(info);
		if(!c_setArr)
		{
			// The long cast makes LitJson store an integer, which ToJson writes without a decimal
			// point.
			data[c_key]= (long)c_value;
		}else{
			if(data.Contains("array"))
			{
				JsonData arr = data["array"];
				if(arr!=null)
				{
					for(int i = 0 ; i < arr.Count ; i++)
					{
						JsonData itemData = arr[i];
						if(itemData.Contains(c_key))
						{
							if(itemData[c_key] != null)
							{
								itemData[c_key] =(long)c_value;
							}
						}
					}
				}
			}
		}
		info = data.ToJson();
		// Remove then Add replaces the stored string in the shared row dictionary, so later reads
		// of m_list see the new info.
		item.Remove("info");
		item.Add("info",info);
	}


	/// <summary>
	/// Works the same way as setInt, but stores a double.
	/// </summary>
	public void setFloat(int c_index, string c_key, float c_value, bool c_setArr = false)
	{
		if(m_list == null)
			return;
		Dictionary<string, string> item = m_list[c_index];
		string info = string.Empty;
		item.TryGetValue("info",out  info);
		if(info == null) info = string.Empty;
		JsonData data = JsonMapper.ToObject(info);
		if(!c_setArr)
		{
			data[c_key]= (double)c_value;
		}else{
			if(data.Contains("array"))
			{
				JsonData arr = data["array"];
				if(arr!=null)
				{
					for(int i = 0 ; i < arr.Count ; i++)
					{
						JsonData itemData = arr[i];
						if(itemData.Contains(c_key))
						{
							if(itemData[c_key] != null)
							{
								itemData[c_key] = (double)c_value;
							}
						}
					}
				}
			}
		}
		info = data.ToJson();
		item.Remove("info");
		item.Add("info",info);
	}
	/// <summary>
	/// Works the same way as setInt, but stores a string.
	/// </summary>
	public void setString(int c_index, string c_key, string c_value, bool c_setArr = false)
	{
		if(m_list == null)
			return;
		Dictionary<string, string> item = m_list[c_index];
		string info = string.Empty;
		item.TryGetValue("info",out  info);
		if(info == null) info = string.Empty;
		JsonData data = JsonMapper.ToObject(info);
		if(!c_setArr)
		{
			data[c_key]= (string)c_value;
		}else{
			if(data.Contains("array"))
			{
				JsonData arr = data["array"];
				if(arr!=null)
				{
					for(int i = 0 ; i < arr.Count ; i++)
					{
						JsonData itemData = arr[i];
						if(itemData.Contains(c_key))
						{
							if(itemData[c_key] != null)
							{
								itemData[c_key] = (string)c_value;
							}
						}
					}
				}
			}
		}

		info = data.ToJson();
		item.Remove("info");
		item.Add("info",info);
	}

	/// <summary>
	/// A non-empty plain column wins. Otherwise the top-level info key is returned through
	/// ToString, and anything else, including an out-of-range index, gives an empty string. Unlike
	/// getInt, it does not search info.array.
	/// </summary>
	public string getString(int c_index, string c_key)
	{
		if(m_list == null)
		{
			return string.Empty;
		}
		if(c_index < 0 || c_index >= m_list.Count)
		{
			return string.Empty;
		}
		Dictionary<string, string> item = m_list[c_index];
		string info = null;
		item.TryGetValue(c_key, out info);
		if(info != null && info.Length>0)
		{
			return info;
		}

		info = string.Empty;
		item.TryGetValue("info",out  info);
		if(info == null) info = string.Empty;
		JsonData data = JsonMapper.ToObject(info);

		if(data.Contains(c_key))
		{
			info = (string)data[c_key].ToString();
		}
		else
		{
			info = string.Empty;
		}
		if(info == null) info = string.Empty;
		return info;
	}

	/// <summary>
	/// Lookup order is the column (parsed with int.Parse), then the top-level info key, then the
	/// first info.array element holding a non-null c_key, and finally 0. With no "w" column and
	/// info {"array":[{"name":"a","w":32}]}, getInt(i,"w") returns 32. c_index must be valid.
	/// </summary>
	public int getInt(int c_index, string c_key)
	{
		if(m_list == null)
		{
			return 0;
		}

		Dictionary<string, string> item = m_list[c_index];
		string info = null;
		item.TryGetValue(c_key, out info);
		if(info != null && info.Length >0 )
		{
			return int.Parse(info);
		}

		info = string.Empty;
		item.TryGetValue("info",out  info);
		if(info == null) info = string.Empty;
		JsonData data = JsonMapper.ToObject(info);
		if(data.Contains(c_key) && data[c_key] != null)
		{
			return (int)data[c_key];
		}else{
			if(data.Contains("array"))
			{
				JsonData arr = data["array"];
				if(arr!=null)
				{
					for(int i = 0 ; i < arr.Count ; i++)
					{
						JsonData itemData = arr[i];
						if(itemData.Contains(c_key))
						{
							if(itemData[c_key] != null)
							{
								return (int)itemData[c_key] ;
							}
						}
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Checks the column, then the top-level info key, without searching info.array. The fallback
	/// is 0.5 for pivotX and 0 for every other key.
	/// </summary>
	public float getFloat(int c_index, string c_key)
	{
		if(m_list == null)
		{
			return 0;
		}
		Dictionary<string, string> item = m_list[c_index];
		string info = null;
		item.TryGetValue(c_key, out info);
		if(info != null && info.Length >0 )
		{
			return float.Parse(info);
		}

		info = string.Empty;
		item.TryGetValue("info",out  info);
		if(info == null) info = string.Empty;
		JsonData data = JsonMapper.ToObject(info);
		if(data.Contains(c_key) && data[c_key] != null)
		{
			return (float)data[c_key];
		}

		switch(c_key)
		{
		case "pivotX":
			return 0.5f;
		}
		return 0;
	}

	/// <summary>
	/// Returns the info.array element whose "name" equals c_key; for example, "iconInfo" finds
	/// {"name":"iconInfo","x":0,...}. It returns null for a bad index, a missing array or no match.
	/// Each element checked before a match is expected to have a name entry.
	/// </summary>
	public JsonData getJson(int c_index, string c_key)
	{
		loadRes();
		if(m_list == null)
		{
			return null;
		}
		if(c_index < 0 || c_index >= m_list.Count)
		{
			return null;
		}
		Dictionary<string, string> item = m_list[c_index];
		string info = string.Empty;
		item.TryGetValue("info",out  info);
		if(info == null) info = string.Empty;
		JsonData data = JsonMapper.ToObject(info);

		if(data.Contains("array"))
		{
			JsonData arr = data["array"];
			if(arr!=null)
			{
				for(int i = 0 ; i < arr.Count ; i++)
				{
					JsonData itemData = arr[i];
					if(itemData["name"].ToString() == c_key)
					{
						return itemData;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the raw texture for the row with lid c_lid. This method does not call loadRes, so
	/// m_list must already be loaded.
	/// </summary>
	public Texture2D getTexInRes(string c_lid)
	{
		int index = getIndexByLid(c_lid);
		if(index < 0 || index >= m_list.Count){
			return null;
		}
		
		Dictionary<string, string> item = m_list[index];
		string restype = null;
		string locale = null;
		string file = null;
		item.TryGetValue("restype", out restype);
		item.TryGetValue("locale", out locale);
		item.TryGetValue("file", out file);
		
		if(restype != null)
		{
			if(restype == "tex" || restype == "texPro" || restype == "img")
			{
				Texture2D tex = null;
				// Any locale other than "loc", including a missing one, reads file from disk,
				// which differs from makeObject's "server" test; "loc" loads from Resources.
				if (locale != "loc")
				{
					FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
					var len = (int)fs.Length;
					byte[] buf = new byte[len];
					var lenActual = fs.Read(buf, 0, buf.Length);
					
					// The 1x1 texture is only a starting size, because LoadImage resizes it to the
					// decoded image. Point filtering keeps pixel edges sharp.
					tex = new Texture2D(1, 1);

					tex.LoadImage(buf);
					tex.filterMode = FilterMode.Point;
					tex.Apply();
					
					fs.Close();
				}else{
					tex = (Texture2D)Resources.Load(file);
				}
				return tex;
			}
		}
		if(restype != null)
		{
			if(restype == "pre")
			{
				Texture2D tex = null;
				GameObject go = (GameObject)Resources.Load(file);
				if(go)
				{
					RewardCommonScript rcs = go.GetComponent<RewardCommonScript>();
					if(rcs)
					{
						tex = (Texture2D)Resources.Load(rcs.m_path);
					}
					// When the prefab's SpriteRenderer has a sprite, its texture replaces the one
					// found through RewardCommonScript.
					if(go.GetComponent<SpriteRenderer>().sprite)
					{
						tex = go.GetComponent<SpriteRenderer>().sprite.texture;
					}
				}
				return tex;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a preview sprite for the row with lid c_lid. pre rows return the prefab's icon or
	/// else its sprite. tex and texPro rows cut a rectangle from the loaded texture, and every
	/// other case returns null.
	/// </summary>
	public Sprite getIconInRes(string c_lid)
	{
		loadRes();
		int index = getIndexByLid(c_lid);
		if(index < 0 || index >= m_list.Count){
			return null;
		}
		
		Dictionary<string, string> item = m_list[index];
		string restype = null;
		string locale = null;

		string parameterA;
		string parameterB;
		string parameterC;
		item.TryGetValue("restype", out restype);
		item.TryGetValue("locale", out locale);
		item.TryGetValue("parametera", out parameterA);
		item.TryGetValue("parameterb", out parameterB);
		item.TryGetValue("parameterc", out parameterC);

		string file = null;
		item.TryGetValue("file", out file);
		
		int w = getInt(index, "w");
		int h = getInt(index, "h");
		// getJson yields the info.array element named iconInfo, or null, in which case the
		// parametera layouts below choose the rectangle.
		JsonData iconInfo = getJson(index, "iconInfo");

		if(restype != null)
		{
			if(restype == "pre")
			{
				GameObject go = (GameObject)Resources.Load(file);
				if(go)
				{
					DrawableItemScript dis = go.GetComponent<DrawableItemScript>();
					if(dis && dis.m_iconImage)
					{
						return dis.m_iconImage;
					}
					SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
					if(sr && sr.sprite)
					{
						return sr.sprite;
					}
				}
			}
		}

		if(restype != null)
		{
			if(restype == "tex" || restype == "texPro")
			{
				Texture2D tex = null;
				if (locale != "loc")
				{
					FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
					var len = (int)fs.Length;
					byte[] buf = new byte[len];
					var lenActual = fs.Read(buf, 0, buf.Length);
					Texture2D tex2 = new Texture2D(1, 1);
					
					tex2.LoadImage(buf);
					tex2.filterMode = FilterMode.Point;
					tex2.Apply();
					
					fs.Close();
					tex = tex2;
				}else{
					tex = (Texture2D)Resources.Load(file);
				}
				int tx = 0;
				int ty = 0;
				if(tex != null)
				{
					if(iconInfo != null)
					{
						// iconInfo replaces both the origin and the size taken from the w and h
						// columns.
						tx = (int)iconInfo["x"];
						ty = (int)iconInfo["y"];
						w = (int)iconInfo["w"];
						h = (int)iconInfo["h"];
					}else{
						if(parameterA == "5x5")
						{
							// 5x5 selects column 4, row 1 in pixels: with w = h = 32 the rect is
							// (128, 32, 32, 32).
							tx = w * 4;
							ty = h;
						}else if(parameterA == "ani")
						{
							// For "ani", tiledX and tiledY are used directly as pixel offsets.
							// locale is reused here as a scratch string, since its original value
							// is no longer needed after the load above.
							if(item.ContainsKey("tiledX"))
							{
								item.TryGetValue("tiledX", out locale);
								if(locale != null && locale.Length > 0)
								{
									tx = int.Parse(locale);
								}
							}
							if(item.ContainsKey("tiledY"))
							{
								item.TryGetValue("tiledY", out locale);
								if(locale != null && locale.Length > 0)
								{
									ty = int.Parse(locale);
								}
							}
						}else if(parameterA == "s"){
							// For "s", the tile indices are scaled by the tile size: tiledX 2 and
							// tiledY 1 with w = h = 32 give origin (64, 32).
							if(item.ContainsKey("tiledX"))
							{
								item.TryGetValue("tiledX", out locale);
								if(locale != null && locale.Length > 0)
								{
									tx = int.Parse(locale) * w;
								}
							}
							if(item.ContainsKey("tiledY"))
							{
								item.TryGetValue("tiledY", out locale);
								if(locale != null && locale.Length > 0)
								{
									ty = int.Parse(locale) * h;
								}
							}
						}else{
							tx = 0;
							ty = 0;
						}
					}
					
					// The rect is in texture pixels from the bottom-left and must fit inside the
					// texture, and the sprite's pivot is its centre.
					Sprite sp = Sprite.Create((Texture2D)tex, new Rect(tx, ty, w, h), new Vector2(0.5f, 0.5f));
					return sp;
				}
			}
		}

		return null;
	}
}
