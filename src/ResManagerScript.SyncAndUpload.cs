/*
 * Keeps a local cache of game resources (textures and sounds) in step with a LeanCloud "ResList"
 * table and can push local entries back to it or to a Photon server. Each resource is a string
 * dictionary in m_list, and on disk it is a .png or .wav data file plus a .inf JSON side file, all
 * named by its lid under m_path. syncRes downloads changed rows through saveARes on a task
 * continuation and only raises m_updated. FixedUpdate then reloads the cache, refreshes the map UI
 * and records the sync time that the next syncRes and isNeedDownloadWhenLoadMap compare against.
 */
using System.Collections.Generic ;
using System;
using System.IO;
using LeanCloud;

using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

using LitJson;


public partial class ResManagerScript : MonoBehaviour
{	
	/// <summary>
	/// Resource entries keyed by strings such as lid, theme, id, restype, file, parametera to
	/// parameterc and info; addRes keeps at most one entry per lid when entries come in through it.
	/// </summary>
	public List<Dictionary<string, string>> m_list ;
	
	/// <summary>
	/// Raised by the syncRes continuation after at least one row is saved, and cleared by
	/// FixedUpdate, which does the reload and UI work on Unity's update loop.
	/// </summary>
	bool m_updated = false;
	
	/// <summary>
	/// Directory prefix that is joined directly with lid and an extension, so it must end with a
	/// path separator for the files to land inside it.
	/// </summary>
	public string m_path = "";
	
	
	/// <summary>
	/// Copies one entry's asset from Resources or disk into m_path, repoints its "file" key to that
	/// copy, marks it as server-locale and writes a matching .inf JSON built from the entry's
	/// fields.
	/// </summary>
	public void saveAResByLidOLD(string c_lid)
	{
		// m_list[id] below needs id to be inside the list's range.
		int id = getIndexByLid(c_lid);
		
		string resPath = m_path;
		
		string lid = c_lid;
		
		Dictionary<string, string> dict = m_list[id];
		
		string theme = string.Empty;
		string idx = string.Empty;
		string mat = string.Empty;
		string type = string.Empty;
		string layer = string.Empty;
		string restype = string.Empty;
		string parameterA = string.Empty;
		string parameterB = string.Empty;
		string parameterC = string.Empty;
		string file = string.Empty;
		string price = string.Empty;
		string tiledX = string.Empty;
		string tiledY = string.Empty;
		string note = string.Empty;
		string deleted = string.Empty;
		
		dict.TryGetValue("theme", out theme);
		dict.TryGetValue ("id", out idx);
		dict.TryGetValue ("mat", out mat);
		dict.TryGetValue ("type", out type);
		dict.TryGetValue ("layer", out layer);
		dict.TryGetValue ("restype", out restype);
		dict.TryGetValue ("parametera", out parameterA);
		dict.TryGetValue ("parameterb", out parameterB);
		dict.TryGetValue ("parameterc", out parameterC);
		dict.TryGetValue ("file", out file);
		dict.TryGetValue ("price", out price);
        dict.TryGetValue ("tiledX", out tiledX);
		dict.TryGetValue ("tiledY", out tiledY);
		dict.TryGetValue ("note", out note);
		dict.TryGetValue ("deleted", out deleted);
		
		// Dictionary.Add throws on an existing key, so the old "locale" is removed first; the same
		// pattern is used for "file" further down.
		dict.Remove ("locale");
		dict.Add ("locale", "server");
		
		string info = null;
		dict.TryGetValue ("info", out info);
		if(info == null)
		{
			info = string.Empty;
		}
		// Keys already in the entry's info JSON are kept, and the fields assigned below overwrite
		// any of the same name.
		JsonData c = JsonMapper.ToObject(info);
		
		if(c == null)
		{
			c = new JsonData();
		}
		
		byte[] data = null;
		
		if(restype == "sound")
		{
			// The clip is written to a shared temporary a.wav under persistentDataPath and read
			// back, so the WAV bytes come from SavWav's encoding; each call overwrites that temp
			// file.
			AudioClip audio = (AudioClip)Resources.Load(file);
			
			SavWav.Save(Application.persistentDataPath + "/a.wav", audio);
			
			FileStream fs = new FileStream(Application.persistentDataPath + "/a.wav", FileMode.Open, FileAccess.Read);
			int length = (int)fs.Length;
			data = new byte[length];
			int bytesRead = fs.Read(data, 0, data.Length);
			fs.Close();
		}
		else
		{
			// A texture found in Resources is re-encoded as PNG; otherwise "file" is treated as a
			// filesystem path and its bytes are copied unchanged.
			Texture2D t2D = (Texture2D)Resources.Load(file);
			
			if(t2D)
			{
				Debug.Log("load from res: " + file);
				Texture2D texg = new Texture2D(t2D.width, t2D.height, t2D.format, t2D.mipmapCount > 1); // Create new Texture2D, same size, format and mipmap settings
				texg.LoadRawTextureData(t2D.GetRawTextureData()); // Get pixel data from the source texture and assign it to new texture
				texg.Apply();   
				data = texg.EncodeToPNG();
			}
			else{
				Debug.Log("load from file: " + file);
				FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
				int length = (int)fs.Length;
				data = new byte[length];
				int bytesRead = fs.Read(data, 0, data.Length);
				fs.Close();
			}
		}
		
		if(data != null)
		{
			if (restype == "sound")
			{				
		    	// The copy is named lid plus .wav or .png, so saving the same lid again replaces
		    	// the earlier file.
		    	FileStream fs = new FileStream(resPath + lid + ".wav",  FileMode.Create);
				fs.Write(data, 0, data.Length);
				fs.Flush();
				fs.Close();
				fs.Dispose();
				
				dict.Remove ("file");
				dict.Add ("file", resPath + lid + ".wav");
			}
			else
			{
			    FileStream fs = new FileStream(resPath + lid + ".png",  FileMode.Create);
				fs.Write(data, 0, data.Length);
				fs.Flush();
				fs.Close();
				fs.Dispose();
				
				dict.Remove ("file");
				dict.Add ("file", resPath + lid + ".png");
			}

		}
		
		c["lid"] = lid;
		c["theme"] = theme;
		c["id"] = idx;
		c["type"] = type;
		c["layer"] = layer;
		c["locale"] = "server";
		c["restype"] = restype;
		if(restype == "sound")
		{
			c["path"] = resPath + lid + ".wav";
		}
		else
		{
			c["path"] = resPath + lid + ".png";
		}
		c["mat"] = mat;
		c["price"] = price;
		// This is stored as the string "0", so in isNeedDownloadWhenLoadMap the stored value is 0
		// and any request time above 0 counts as newer than this file.
		c["updateTime"] = "0";
		c["texType"] = parameterA;
		// parameterb and parameterc must hold integer text; int.Parse throws otherwise, and the
		// .inf is then not written.
		c["texSize"] = (long)int.Parse(parameterB);
		c["texScale"] = (long)int.Parse (parameterC);

		if(tiledX != null && tiledX.Length > 0)
		{
			c["tiledX"] = (long)int.Parse (tiledX);
		}
		
		if(tiledY != null && tiledY.Length > 0)
		{
			c["tiledY"] = (long)int.Parse (tiledY);
		}

		if(note != null && note.Length > 0)
		{
			c["note"] = note;
		}
		
		if(deleted != null && deleted.Length > 0)
		{
			c["deleted"] = deleted;
		}
		else{
			c["deleted"] = "no";
		}
		
		//如果关联了贴图, 则修改贴图id(reward专用)
		if(c.Contains("array"))
		{
			JsonData cArray = c["array"];
			
			if(cArray != null)
			{
				for(int i = 0;i < cArray.Count; i ++)
				{
					JsonData cItem = cArray[i];
					
					// Only array items named rewardInfo are pointed at this lid; other items are
					// left as they are.
					if(cItem["name"].ToString() == "rewardInfo") //奖励道具
					{
						cItem["index"] = lid;
					}
				}
			}
		}
		
		
		string payload1 = c.ToJson();	
		// The .inf side file carries the metadata that the cache reload and
		// isNeedDownloadWhenLoadMap read back.
		File.WriteAllText(resPath + lid + ".inf", payload1);
		
	}
	
		//从服务器下载资源并保存
	public void saveARes(AVObject c_item)
	{	
		// Writes one downloaded ResList row to m_path as a data file plus a .inf JSON; it is
		// called per row from syncRes.
		AVObject item = c_item; 
		string resPath = m_path;
		string lid = item.Get<string>("lid");
        Debug.Log("download res: " + item.Get<string>("lid"));
		
		// A lid that fails the file-name check is skipped before anything is written, so lid plus
		// an extension names a file directly in m_path.
		if(!isResFileName(lid))
		{
			Debug.Log("skip res with invalid lid: " + lid);
			return;
		}
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		
		dict.Add ("lid", item.Get<string>("lid"));
		dict.Add ("theme", item.Get<string>("theme"));
		dict.Add ("id", item.Get<string>("index"));
		dict.Add ("type", item.Get<string>("type"));
		dict.Add ("layer", item.Get<int>("layer").ToString());
		
		dict.Add ("locale", "server");
		dict.Add ("restype", item.Get<string>("restype"));
		dict.Add ("mat", item.Get<string>("mat"));
		dict.Add ("price", "0");
		
		string infor = item.Get<string>("info");
		
		if(infor == null)
		{
			infor = string.Empty;
		}
		
		JsonData c = JsonMapper.ToObject(infor);
		
		if(c == null)
		{
			c = new JsonData();
		}
		
		// Texture parameters and the note are copied out of info only when the server sent a
		// non-empty info string.
		if(infor.Length > 0)
		{
			if(c.Contains("texType") && c["texType"] != null)
			{dict.Add("parametera", c["texType"].ToString());}
			if(c.Contains("texSize") && c["texSize"] != null)
			{dict.Add("parameterb", c["texSize"].ToString());}
			if(c.Contains("texScale") && c["texScale"] != null)
			{dict.Add("parameterc", c["texScale"].ToString());}
			if(c.Contains("tiledX") && c["tiledX"] != null)
			{dict.Add("tiledX", c["tiledX"].ToString());}
			if(c.Contains("tiledY") && c["tiledY"] != null)
			{dict.Add("tiledY", c["tiledY"].ToString());}	
			if(c.Contains("note") && c["note"] != null)
			{dict.Add("note", c["note"].ToString());}
		}
		 
		// If the row has no data, data.Length throws; syncRes catches this per row, so the other
		// rows are still saved.
		byte[] data = item.Get<byte[]>("data");
	
		if(item.Get<string>("restype") == "sound")
		{				
	    	FileStream fs = new FileStream(resPath + lid + ".wav",  FileMode.Create);
			fs.Write(data, 0, data.Length);
			fs.Flush();
			fs.Close();
			fs.Dispose();
			
			dict.Add ("file", resPath + lid + ".wav");
		}
		else
		{
		    FileStream fs = new FileStream(resPath + lid + ".png",  FileMode.Create);
			fs.Write(data, 0, data.Length);
			fs.Flush();
			fs.Close();
			fs.Dispose();
			
			dict.Add ("file", resPath + lid + ".png");
		}
		
		c["lid"] = item.Get<string>("lid");
		c["theme"] = item.Get<string>("theme");
		c["id"] = item.Get<string>("index");
		c["type"] = item.Get<string>("type");
		c["layer"] =  item.Get<int>("layer").ToString();
		c["locale"] = "server";
		c["restype"] = item.Get<string>("restype");
		
		if(item.Get<string>("restype") == "sound")
		{
			c["path"] =resPath + lid + ".wav";
		}
		else
		{
			c["path"] =resPath + lid + ".png";
		}

		c["mat"] = item.Get<string>("mat");
		// price and updateTime are written as JSON numbers, and isNeedDownloadWhenLoadMap later
		// parses updateTime from this .inf.
		c["price"] = (double)item.Get<float>("price");
		c["updateTime"] = (long)item.Get<long>("updateTime");
		
		string payload1 = c.ToJson();
		File.WriteAllText(resPath + lid + ".inf", payload1);
		
	}
	
	//lid 只能是资源目录下的单个文件名
	private static bool isResFileName(string c_name)
	{
		if(string.IsNullOrEmpty(c_name))
		{
			return true;
		}
		// Rejects "." and "..", any forward or back slash, and any character that the platform
		// forbids in file names; for example "a/b" gives false and "tree01" gives true.
		if(c_name == "." || c_name == "..")
		{
			return false;
		}
		if(c_name.IndexOf('/') >= 0 || c_name.IndexOf('\\') >= 0)
		{
			return false;
		}
		return c_name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
	}
	
	/// <summary>
	/// Fetches ResList rows in group "cf" whose makever does not exceed the app version and whose
	/// updateTime is after the last sync, then saves each one locally.
	/// </summary>
	public void syncRes()
	{
		string resPath = m_path;
		
		float version = GDataClassScript.Instance.m_ver;
		
		string le = PlayerPrefs.GetString("lastSync");
		
		if(le == null)
		{
			le = "0";
		}
		
		if(le.Length <= 0)
		{
			le = "0";
		}
		
		// The later of the stored preference and m_lastSync is used; for example, a preference of
		// 1500 and an m_lastSync of 2000 ask only for rows with updateTime above 2000.
		long lastSync = long.Parse(le);
		
		long max = m_lastSync;
		
		if(max > lastSync)
		{
			lastSync = max;
		}
		
		
		AVQuery<AVObject> query = new AVQuery<AVObject>("ResList")
		.WhereLessThanOrEqualTo("makever", version)
		.WhereEqualTo ("group", "cf")
		.WhereGreaterThan("updateTime", lastSync);
		
		// The continuation only saves files and sets flags; the reload and UI refresh wait for
		// FixedUpdate to see m_updated.
		query.FindAsync().ContinueWith(infor => {
			int hasData = 0;
			
			AVObject item = null;
			
			if(!infor.IsFaulted)
			{
				foreach(AVObject x in infor.Result)
				{	
					item = x;
					//保存到本地
					try
					{
						saveARes(item);
						hasData = 1;
					}
					catch(Exception e)
					{
						Debug.Log("save res failed: " + e.Message);
					}
				}
			}
			
			// hasData becomes 1 only if at least one saveARes call finished without throwing; a
			// faulted query leaves it at 0.
			if(hasData == 0)
			{
				Debug.Log("no res need download");
			}
			else{
				m_updated = true;
			}
			
		    // This is set even when the query faulted or nothing was downloaded, so it marks that
		    // the sync attempt ended, not that it succeeded.
		    GDataClassScript.Instance.m_resSynced = 1;
		});
		
	}
	
		//上传资源到服务器
	public void uploadToServer()
	{
		// Each tex, texPro or sound entry starts its own query and save, and none is awaited, so
		// completion order does not follow list order.
		foreach(Dictionary<string, string> c_dict in m_list)
		{
			string restype = string.Empty;
			c_dict.TryGetValue("restype", out restype);
			if(restype == "tex" || restype == "texPro" || restype == "sound")
			{
				uploadAResToServer(c_dict);
			}
		}
	}
	
	/// <summary>
	/// Builds the same resource record that uploadAResToServer builds, but as a byte-keyed
	/// dictionary that is sent through Photon instead of being saved to LeanCloud.
	/// </summary>
	public void uploadAResToPhotonServer(Dictionary<string, string> c_dict)
	{
		Dictionary<string, string> dict = c_dict;
		
		float appver = GDataClassScript.Instance.m_ver;

		string lid = string.Empty;
		string theme = string.Empty;
		string id = string.Empty;
		string mat = string.Empty;
		string type = string.Empty;
		string layer = string.Empty;
		string locale = string.Empty;
		string restype = string.Empty;
		string parameterA = string.Empty;
		string parameterB = string.Empty;
		string parameterC = string.Empty;
		string file = string.Empty;
		string price = string.Empty;
		string tiledX = string.Empty;
		string tiledY = string.Empty;
		string note = string.Empty;
		string deleted = string.Empty;
		
		dict.TryGetValue ("lid", out lid);
		dict.TryGetValue ("theme", out theme);
		dict.TryGetValue ("id", out id);
		dict.TryGetValue ("mat", out mat);
		dict.TryGetValue ("type", out type);
		dict.TryGetValue ("layer", out layer);
		dict.TryGetValue ("locale", out locale);
		dict.TryGetValue ("restype", out restype);
		dict.TryGetValue ("parametera", out parameterA);
		dict.TryGetValue ("parameterb", out parameterB);
		dict.TryGetValue ("parameterc", out parameterC);
		dict.TryGetValue ("file", out file);
		dict.TryGetValue ("price", out price);
		dict.TryGetValue ("tiledX", out tiledX);
		dict.TryGetValue ("tiledY", out tiledY);
		dict.TryGetValue ("note", out note);
		dict.TryGetValue ("deleted", out deleted);
		
		if(restype == "tex" || restype == "texPro" || restype == "sound")
		{
			byte[] data = null;
			
			if(restype == "sound")
			{
				// The asset is fetched the same way as in uploadAResToServer, through the shared
				// a.wav temp file for sounds and a PNG re-encode for textures.
				AudioClip audio = (AudioClip)Resources.Load(file);
				
				SavWav.Save(Application.persistentDataPath + "/a.wav", audio);
				
				FileStream fs = new FileStream(Application.persistentDataPath + "/a.wav", FileMode.Open, FileAccess.Read);
				int length = (int)fs.Length;
				data = new byte[length];
				int a = fs.Read(data, 0, data.Length);
				fs.Close();
			}
			else
			{
				Texture2D t2D = (Texture2D)Resources.Load(file);
			
				Texture2D tex = new Texture2D(t2D.width, t2D.height, t2D.format, t2D.mipmapCount > 1); // Create new Texture2D, same size, format and mipmap settings
				tex.LoadRawTextureData(t2D.GetRawTextureData()); // Get pixel data from the source texture and assign it to new texture
				tex.Apply(); 
				
				data = tex.EncodeToPNG();
			}

			Debug.Log ("upload: " + lid);
						
			string info = null;
			dict.TryGetValue ("info", out info);
			
			if(info == null)
			{
				info = string.Empty;
			}
			
			JsonData c = JsonMapper.ToObject(info);
			if(c == null)
			{
				c = new JsonData();
			}
			string color = string.Empty;
			if(c.Contains("color"))
			{
				color = c["color"].ToString();
			}

			if(color == null)
			{
				color = string.Empty;
			}
			
			// Keys 1 to 12 carry lid, theme, id, color, mat, the group "cf", an empty string,
			// layer, type, restype, price and app version; layer and price must parse as numbers
			// or this throws before sending.
			Dictionary<byte, object> package = new Dictionary<byte, object>();
            package.Add((byte)1, lid);
            package.Add((byte)2, theme);
            package.Add((byte)3, id);
            package.Add((byte)4, color);
            package.Add((byte)5, mat);
            package.Add((byte)6, "cf");
            package.Add((byte)7, string.Empty);
            package.Add((byte)8, int.Parse(layer));
            package.Add((byte)9, type);
            package.Add((byte)10, restype);
            package.Add((byte)11, float.Parse(price));
            package.Add((byte)12, (float)appver);
			// tiledX and tiledY go only into the package here, while texType, texSize and texScale
			// are also written into the info JSON sent under key 20.
			if(restype == "tex" || restype == "texPro")
			{
				package.Add((byte)13, parameterA);
            	package.Add((byte)14, int.Parse(parameterB));
            	package.Add((byte)15, int.Parse(parameterC));
				
				c["texType"] = parameterA;
				c["texSize"] = (long)int.Parse(parameterB);
				c["texScale"] = (long)int.Parse (parameterC);
				
				if(tiledX != null && tiledX.Length > 0)
				{
					package.Add((byte)16, int.Parse(tiledX));
				}
				
				if(tiledY != null && tiledY.Length > 0)
				{
            		package.Add((byte)17, int.Parse(tiledY));
				}
			}
				
			if(note != null && note.Length > 0)
			{
				package.Add((byte)18, note);
			}
			
			if(deleted != null && deleted.Length > 0)
			{
				package.Add((byte)19, deleted);
			}
			else{
				package.Add((byte)19, "no");
			}
			
			info = c.ToJson ();
			if(info == null)
			{
				info = string.Empty;
			}
            package.Add((byte)20, info);
            package.Add((byte)21, data);
            package.Add((byte)22, (long)GDataClassScript.Instance.GetLongTime());
            
             // Everything, including the raw asset bytes under key 21, goes out in a single call
             // with event code 107.
             PhotonNetwork.sendCustomDict(107, package);
		}
	}
	
	//将单个资源发送到服务器
	public void uploadAResToServer(Dictionary<string, string> c_dict)
	{
		// Uploads one tex, texPro or sound entry to ResList, updating the row with the same lid if
		// the query finds one and creating a new row otherwise; other restypes do nothing.
		Dictionary<string, string> dict = c_dict;
		
		float appver = GDataClassScript.Instance.m_ver;
		
		string lid = string.Empty;
		string theme = string.Empty;
		string id = string.Empty;
		string mat = string.Empty;
		string type = string.Empty;
		string layer = string.Empty;
		string locale = string.Empty;
		string restype = string.Empty;
		string parameterA = string.Empty;
		string parameterB = string.Empty;
		string parameterC = string.Empty;
		string file = string.Empty;
		string price = string.Empty;
		string tiledX = string.Empty;
		string tiledY = string.Empty;
		string note = string.Empty;
		string deleted = string.Empty;
		
		dict.TryGetValue ("lid", out lid);
		dict.TryGetValue ("theme", out theme);
		dict.TryGetValue ("id", out id);
		dict.TryGetValue ("mat", out mat);
		dict.TryGetValue ("type", out type);
		dict.TryGetValue ("layer", out layer);
		dict.TryGetValue ("locale", out locale);
		dict.TryGetValue ("restype", out restype);
		dict.TryGetValue ("parametera", out parameterA);
		dict.TryGetValue ("parameterb", out parameterB);
		dict.TryGetValue ("parameterc", out parameterC);
		dict.TryGetValue ("file", out file);
		dict.TryGetValue ("price", out price);
		dict.TryGetValue ("tiledX", out tiledX);
		dict.TryGetValue ("tiledY", out tiledY);
		dict.TryGetValue ("note", out note);
		dict.TryGetValue ("deleted", out deleted);
		
		if(restype == "tex" || restype == "texPro" || restype == "sound")
		{
			byte[] data = null;
			
			if(restype == "sound")
			{
				AudioClip audio = (AudioClip)Resources.Load(file);
				
				SavWav.Save(Application.persistentDataPath + "/a.wav", audio);
				
				FileStream fs = new FileStream(Application.persistentDataPath + "/a.wav", FileMode.Open, FileAccess.Read);
				int length = (int)fs.Length;
				data = new byte[length];
				int a = fs.Read(data, 0, data.Length);
				fs.Close();
			}
			else
			{
				Texture2D t2D = (Texture2D)Resources.Load(file);
			
				Texture2D tex = new Texture2D(t2D.width, t2D.height, t2D.format, t2D.mipmapCount > 1); // Create new Texture2D, same size, format and mipmap settings
				tex.LoadRawTextureData(t2D.GetRawTextureData()); // Get pixel data from the source texture and assign it to new texture
				tex.Apply(); 
				
				data = tex.EncodeToPNG();
			}

			Debug.Log ("upload: " + lid);
			
			// The file bytes are read before the query starts, and the continuation captures them
			// together with the parsed strings.
			AVQuery<AVObject> query = new AVQuery<AVObject>("ResList")
			 										  .WhereEqualTo ("lid", lid);
			
			query.FindAsync().ContinueWith(infor => {
			
				AVObject item = null;
			
				if(!infor.IsFaulted)
				{
					foreach(AVObject x in infor.Result)
					{
						item = x;
						break;
					}
				}
					
				// A faulted query is handled like no match, so in that case a new ResList row is
				// created.
				if(item == null)
				{
					item = new AVObject("ResList");
				}
				
				// info is read from the captured entry dictionary when the continuation runs, not
				// when the upload starts.
				string info = null;
				dict.TryGetValue ("info", out info);
				
				if(info == null)
				{
					info = string.Empty;
				}
				
				JsonData c = JsonMapper.ToObject(info);
				if(c == null)
				{
					c = new JsonData();
				}
				string color = string.Empty;
				if(c.Contains("color"))
				{
					color = c["color"].ToString();
				}

				if(color == null)
				{
					color = string.Empty;
				}
				
				item["lid"] = lid;
				item["group"] = "cf";
				item["userid"] = string.Empty;
				// This timestamp is what syncRes on other clients compares against their last
				// sync, so rows saved here are fetched by any client whose last sync is earlier.
				item["updateTime"] = GDataClassScript.Instance.GetLongTime();
				item["theme"] = theme;
				item["index"] = id;
				item["color"] = color;
				item["mat"] = mat;
				item["layer"] = int.Parse(layer);
				item["type"] = type;
				item["restype"] = restype;
				item["price"] = float.Parse(price);
				item["makever"] = appver;
				if(restype == "tex" || restype == "texPro")
				{
					c["texType"] = parameterA;
					c["texSize"] = (long)int.Parse(parameterB);
					c["texScale"] = (long)int.Parse (parameterC);
					
					if(tiledX != null && tiledX.Length > 0)
					{
						c["tiledX"] = (long)int.Parse (tiledX);
					}
					
					if(tiledY != null && tiledY.Length > 0)
					{
						c["tiledY"] = (long)int.Parse (tiledY);
					}
				}
				
				if(note != null && note.Length > 0)
				{
					c["note"] = note;
				}
				
				if(deleted != null && deleted.Length > 0)
				{
					c["deleted"] = deleted;
				}
				else{
					c["deleted"] = "no";
				}
				
				info = c.ToJson ();
				if(info == null)
				{
					info = string.Empty;
				}
				item["info"] = info;
				item["data"] = data;
				
				// The result is only logged, and a failed save is not retried.
				item.SaveAsync().ContinueWith (t1 => {
				    								
					if (!t1.IsFaulted)
					{
						Debug.Log ("res saved");
					}
					else{
						Debug.Log ("error: " + t1.Exception.Message.ToString ());
					}
				});
			});
		}		
	}
	
	/// <summary>
	/// Returns false when the local copy of c_lid is at least as new as c_time, checking first the
	/// .inf file and then the in-memory entry, and returns true otherwise.
	/// </summary>
	public bool isNeedDownloadWhenLoadMap(string c_lid, long c_time)
	{		
		string infor = string.Empty;
				
		if(File.Exists(m_path + c_lid + ".inf"))
		{
			infor = File.ReadAllText(m_path + c_lid + ".inf");
		}

		if(infor != null && infor.Length > 0)
		{				
			JsonData item = JsonMapper.ToObject(infor);
		
			// For example, with c_time 1200 and a stored updateTime of 1300, the local file is
			// current and the method returns false; a stored updateTime of 0 passes this check for
			// any c_time above 0.
			if(item.Contains("updateTime") && c_time <= long.Parse(item["updateTime"].ToString()))
			{
				return false;
			}
		}
		
		
		foreach(Dictionary<string, string> dict in m_list)
		{
			string lid = string.Empty;
			string locale = string.Empty;
			string le = string.Empty;
			
			dict.TryGetValue("lid", out lid);
			dict.TryGetValue("locale", out locale);
			dict.TryGetValue("updateTime", out le);
			
			if(le == null)
			{
				le = "0";
			}
			
			if(le.Length <= 0)
			{
				le = "0";
			}
			
			long ut = long.Parse(le);
			
			// An entry without updateTime falls back to m_lastSync, and the stored lastSync
			// preference then raises ut if it is later.
			if(ut == 0)
			{
				ut = m_lastSync;
			}
			
			string lastSynca = PlayerPrefs.GetString("lastSync");
			
			if(lastSynca == null)
			{
				lastSynca = "0";
			}
			
			if(lastSynca.Length <= 0)
			{
				lastSynca = "0";
			}
			
			long lastSync = long.Parse(lastSynca);
			
			if(lastSync > ut)
			{
				ut = lastSync;
			}
			
			// For example, c_time 1200, no entry updateTime, m_lastSync 1000 and a preference of
			// 1300 give ut 1300, so the method returns false.
			if(lid == c_lid && c_time <= ut)
			{
				return false;
			}
		}
		
		// This is reached when no .inf or entry shows a time at or after c_time, including when
		// the lid is not known at all.
		return true;
	}
	
	
	/// <summary>
	/// Builds an entry holding the thirteen fixed keys, registers it through addRes and returns it;
	/// price is stored as float text, so the default 0 becomes "0".
	/// </summary>
	Dictionary<string, string> addRes(string c_lid, string c_theme, string c_id, string c_mat, string c_type, string c_layer, string c_locale, string c_resType, string c_parameterA, string c_parameterB, string c_parameterC, string c_file, float c_price = 0)
	{
		Dictionary<string, string> newRes = new Dictionary<string, string>();
		newRes.Add ("lid", c_lid);
		newRes.Add("theme", c_theme);
		newRes.Add("id", c_id);
		newRes.Add("mat", c_mat);
		newRes.Add("type", c_type);
		newRes.Add("layer", c_layer);
		newRes.Add("locale", c_locale);
		newRes.Add("restype", c_resType);
		newRes.Add("parametera", c_parameterA);
		newRes.Add("parameterb", c_parameterB);
		newRes.Add("parameterc", c_parameterC);
		newRes.Add("file", c_file);
		newRes.Add("price", c_price.ToString());
		
		addRes (newRes);
		
		return newRes;
	}
	
	/// <summary>
	/// An entry with an existing lid replaces the old one at the same index; otherwise it is
	/// appended.
	/// </summary>
	public void addRes(Dictionary<string, string> c_dict)
	{
		string lid = string.Empty;
		c_dict.TryGetValue("lid", out lid);
		
		string lid0 = string.Empty;
		
		for(int i = 0;i < m_list.Count; i ++)
		{
			Dictionary<string, string> dict = m_list[i];
			
			dict.TryGetValue("lid", out lid0);
			
			// A replacement returns here, so the w and h step below runs only for newly appended
			// entries.
			if(lid == lid0)
			{
				m_list[i] = c_dict;
				
				Debug.Log ("replace res: " + lid);
				
				return;
			}
		}
		
		m_list.Add(c_dict);
		
		//如果包含宽高参数, 则插入图片大小
		string restype = string.Empty;
		c_dict.TryGetValue("restype", out restype);
		
		if(restype == "tex" || restype == "texPro")
		{
			string parameterB = string.Empty;
			c_dict.TryGetValue("parameterb", out parameterB);
			
			if(parameterB != null && parameterB.Length > 0)
			{
				// w and h are both set from parameterb, so a texture with parameterb "256" is
				// recorded as 256 by 256.
				setInt(m_list.Count - 1, "w", int.Parse(parameterB), false);
				setInt(m_list.Count - 1, "h", int.Parse(parameterB), false);
			}
		}
	}
	

	
	/// <summary>
	/// Runs the post-sync work on Unity's update loop once per raised m_updated, then clears the
	/// flag first so the work is done only once per sync.
	/// </summary>
	void FixedUpdate(){
		if(m_updated)
		{
			m_updated = false;
			loadFormCache();
			
			AutoMapShowScript am = gameObject.GetComponent<AutoMapShowScript>();
			
			if(am)
			{
				am.showMenu();
				am.resetUseArray(true);
				am.updateObjArray();
			}
			// The current time becomes the new lastSync only when something was downloaded, so the
			// next syncRes asks for rows updated after this moment.
			PlayerPrefs.SetString("lastSync", GDataClassScript.Instance.GetLongTime().ToString());
			
    		GDataClassScript.Instance.showNote("Resources have been updated");
		}
	}

}
