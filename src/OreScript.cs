/*
 * Grows an ore object through levels over time: m_levelInfo holds one JSON string per level with
 * an "exp" duration and a "lid" used to build that level's object. FixedUpdate periodically passes
 * the current time to UpdateOre, which advances m_curLevel by the time since m_lastUpdate, writes
 * progress to the map's config through DrawableItemScript, and swaps the child ore object when the
 * level changes. reset drops back to a base level; addInfo builds the level list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class OreScript : MonoBehaviour {

	public long m_lastUpdate = 0;
	public List<string> m_levelInfo = null;
	public int m_curLevel = 0;
	public GameObject m_curOre = null;
	public ResManagerScript m_rm = null;

	/// <summary>
	/// Countdown between updates: 0 at first so the first tick updates, then 60 ticks are skipped,
	/// giving one update every 61 ticks.
	/// </summary>
	private int m_timer = 0;

	void FixedUpdate(){
		if(m_timer > 0){
			m_timer --;
			return;
		}
		UpdateOre(GDataClassScript.Instance.GetLongTime());
		m_timer = 60;

		SpriteRenderer t_sr = gameObject.GetComponent<SpriteRenderer>();
		if(t_sr){
			// The base's own sprite is hidden each time an update runs.
			t_sr.enabled = false;
		}
	}

	public void UpdateOre(long c_time){

		if (m_levelInfo == null) {
			return;
		}
		long t_at = c_time-m_lastUpdate;
		int t_level = m_curLevel;
		// Every higher level whose exp fits in the remaining time is taken and its exp subtracted,
		// without stopping at the first that does not fit. E.g. from level 0, with exp 10 and 20
		// for levels 1 and 2 and 25 elapsed, level 1 is reached with 15 left over.
		for(int t_i = m_curLevel+1;t_i < m_levelInfo.Count;t_i ++){
			string t_info = m_levelInfo[t_i];
			JsonData n = JsonMapper.ToObject(t_info);
			long t_exp = (long) n["exp"];
			if(t_at >= t_exp){
				t_at -= t_exp;
				t_level = t_i;
			}
		}

		// Progress is saved only for a rise to a level below the last entry; m_lastUpdate is set
		// back by the leftover time so it counts toward the next level.
		if(t_level > m_curLevel && t_level < m_levelInfo.Count-1){
			m_lastUpdate = GDataClassScript.Instance.GetLongTime() - t_at;
			DrawableItemScript t_dis = this.gameObject.GetComponent<DrawableItemScript>();
			if(t_dis){
				t_dis.m_map.configSet(t_dis.m_atLayer, t_dis.m_atX, t_dis.m_atY, "lastUpdate", m_lastUpdate.ToString());
				t_dis.m_map.configSet(t_dis.m_atLayer, t_dis.m_atX, t_dis.m_atY, "curLevel", t_level.ToString());
			}
		}
		int t_flag = 0;
		if(m_curLevel != t_level){
			t_flag = 1;
		}
		
		m_curLevel = t_level;

		if(m_curOre == null){
			t_flag = 1;
		}
		// A missing ore object is rebuilt even without a level change.
		if(t_flag == 1){
			if(m_curOre){
				Destroy(m_curOre);
			}
			
			JsonData e = JsonMapper.ToObject(m_levelInfo[m_curLevel]);
			string t_lid = e["lid"].ToString();
			GameObject t_ore = m_rm.makeObjectByLid(t_lid);
			OreItemScript t_ois = t_ore.GetComponent<OreItemScript>();
			if(t_ois == null){
				t_ois = t_ore.AddComponent<OreItemScript>();
			}
			t_ois.m_base = this.gameObject;
			t_ore.transform.parent = this.gameObject.transform;
			t_ore.transform.position = this.gameObject.transform.position;
			t_ore.SetActive(true);
			m_curOre = t_ore;
		}
	}

	public void reset(){
		// Searches from the top for the highest level marked "base": true; index 0 is chosen
		// without checking its flag when none matches.
		for(int t_i = m_levelInfo.Count-1;t_i >= 0;t_i --){
			string t_info = m_levelInfo[t_i];
			JsonData t_msgJD = JsonMapper.ToObject(t_info);
			if(t_i == 0){
				m_curLevel = 0;
				break;
			}
			if(((IDictionary) t_msgJD).Contains("base") && ((bool)t_msgJD["base"] == true)){
				m_curLevel = t_i;
				break;
			}
		}
		m_lastUpdate = GDataClassScript.Instance.GetLongTime();
		DrawableItemScript t_dis = this.gameObject.GetComponent<DrawableItemScript>();
		if(t_dis){
			t_dis.m_map.configSet(t_dis.m_atLayer, t_dis.m_atX, t_dis.m_atY, "lastUpdate", m_lastUpdate.ToString());
			t_dis.m_map.configSet(t_dis.m_atLayer, t_dis.m_atX, t_dis.m_atY, "curLevel", m_curLevel.ToString());
		}
		if(m_curOre){
			Destroy(m_curOre);
		}
		JsonData e = JsonMapper.ToObject(m_levelInfo[m_curLevel]);
		string t_lid = e["lid"].ToString();
		GameObject t_ore = m_rm.makeObjectByLid(t_lid);
		OreItemScript t_ois = t_ore.GetComponent<OreItemScript>();
		if(t_ois == null){
			t_ois = t_ore.AddComponent<OreItemScript>();
		}
		t_ois.m_base = this.gameObject;
		t_ore.transform.parent = this.gameObject.transform;
		t_ore.transform.position = this.gameObject.transform.position;
		t_ore.SetActive(true);
		m_curOre = t_ore;
	}

	public void addInfo(string c_str){
		if (m_levelInfo == null) {
			m_levelInfo = new List<string>();
		}
		m_levelInfo.Add(c_str);
	}
}
