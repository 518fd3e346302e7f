/*
 * Drives a dialog built from a server JSON message. initWithJsonString fills the label, the button
 * caption, the reward, the link and the marking rule, and the buttons then act on those fields.
 * The message id is written to PlayerPrefs as "showed" at the moment that m_markWhen names.
 * onButton opens the link, grants the reward as coins, gems or an item, and saves to the server.
 * It then either shows a reward note through onShowMsg, at once or after m_showRewardNoteTime
 * seconds, or closes the dialog. Every closing path destroys this object's parent, not this
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using UnityEngine.UI;

public class ShowServerMsgDlgScript : MonoBehaviour {
	public string m_id = "";
	public GameObject m_label;
	public GameObject m_button;
	public string m_rewardName = "";
	/// <summary>
	/// Reward target. "coins" and "gems" add to those counts in onButton, and any other value is
	/// added as an item lid.
	/// </summary>
	public string m_rewardLid = "gems";
	public string m_itemCategory = "money";
	public string m_itemType = "gems";
	public string m_type = "m";
	/// <summary>
	/// Nothing is granted or noted while this is 0 or less.
	/// </summary>
	public int m_rewardCount = 0;
	public string m_todo = "";
	public string m_url = "";
	/// <summary>
	/// Names the moment that marks the id as shown: "show", "doneButton" or "cancelButton". Any
	/// other value never marks it.
	/// </summary>
	public string m_markWhen = "";
	public float m_showRewardNoteTime = 0;

	void Start1() {
		if (m_todo != null && m_todo.Length>0) {
		}
	}

	/// <summary>
	/// Expects a JSON object. Each key overwrites its field only when it is present and non-null,
	/// so absent keys keep the inspector values. m_label and m_button must be assigned before this
	/// call.
	/// </summary>
	public void initWithJsonString(string c_str) {
		JsonData items = LitJson.JsonMapper.ToObject (c_str);
		if (((IDictionary)items).Contains ("msg") && items["msg"]!=null)
			m_label.GetComponent<Text> ().text = items["msg"].ToString ();
		if (((IDictionary)items).Contains ("buttonText") && items["buttonText"]!=null)
			m_button.GetComponentInChildren<Text> ().text = items["buttonText"].ToString ();
		if (((IDictionary)items).Contains ("rewardName")&& items["rewardName"]!=null)
			m_rewardName = items["rewardName"].ToString ();
		if (((IDictionary)items).Contains ("rewardCategory")&& items["rewardCategory"]!=null)
			m_itemCategory = items["rewardCategory"].ToString ();
		if (((IDictionary)items).Contains ("rewardType")&& items["rewardType"]!=null)
			m_itemType = items["rewardType"].ToString ();
		if (((IDictionary)items).Contains ("rewardLid")&& items["rewardLid"]!=null) {
			m_rewardLid = items["rewardLid"].ToString ();
			// A reward lid alone grants one unit, e.g. {"rewardLid":"coins"} gives 1 coin.
			m_rewardCount = 1;
		}
		if (((IDictionary)items).Contains ("type")&& items["type"]!=null)
			m_type = items["type"].ToString ();
		// Only one platform link is read, chosen by GDataClassScript's m_system; any system other
		// than "android" takes the iOS key.
		if (GDataClassScript.Instance.m_system == "android") {
			if (((IDictionary)items).Contains ("urlForAndroid")&& items["urlForAndroid"]!=null)
				m_url = items["urlForAndroid"].ToString ();
		} else {
			if (((IDictionary)items).Contains ("urlForiOS")&& items["urlForiOS"]!=null)
				m_url = items["urlForiOS"].ToString ();
		}
		// This key is read after rewardLid, so an explicit count replaces the default of 1, e.g.
		// {"rewardLid":"coins","rewardCount":50} gives 50.
		if (((IDictionary)items).Contains ("rewardCount")&& items["rewardCount"]!=null)
			m_rewardCount = (int)items["rewardCount"];
		if (((IDictionary)items).Contains ("todo")&& items["todo"]!=null)
			m_todo = items["todo"].ToString ();
		if (((IDictionary)items).Contains ("showRewardNoteTime")&& items["showRewardNoteTime"]!=null)
			m_showRewardNoteTime = (float)items["showRewardNoteTime"];
		if (((IDictionary)items).Contains ("markWhen")&& items["markWhen"]!=null)
			m_markWhen = items["markWhen"].ToString ();
		if (((IDictionary)items).Contains ("id")&& items["id"]!=null)
			m_id = items["id"].ToString ();
		Start1 ();
		// Marking here happens as soon as the dialog is filled, before the player presses
		// anything.
		if (m_markWhen == "show") {
			PlayerPrefs.SetString (m_id, "showed");
		}
	}

	/// <summary>
	/// Spawns the UIShowMessageDlg prefab under the object named Canvas, centres it and writes the
	/// localised title and reward line. For example, count 50 and name "Gold" give the string for
	/// "You've got a reward of " followed by "50 Gold". The dialog's parent is destroyed even when
	/// the prefab does not load.
	/// </summary>
	public void onShowMsg() {
		GameObject g = (GameObject)Resources.Load ("UIShowMessageDlg");
		if (g) {
			g = Instantiate (g);
			g.transform.parent = GameObject.Find ("Canvas").transform;
			GDataClassScript.Instance.handleUI (g);
			RectTransform rect = g.GetComponent<RectTransform> ();
			rect.anchoredPosition = new Vector2 (0, 0);
			// GameObject.Find returns only active objects by name, so these names must be unique
			// among them for the new instance to be the one written.
			GameObject.Find ("UIShowMessageDlgTitle").GetComponent<Text> ().text = GDataClassScript.Instance.getStr ("Reward");
			GameObject.Find ("UIShowMessageDlgText").GetComponent<Text> ().text = GDataClassScript.Instance.getStr ("You've got a reward of ") + m_rewardCount+" "+m_rewardName;
		}
		Destroy (this.gameObject.transform.parent.gameObject);
	}

	/// <summary>
	/// Steps run in order: mark the id, open the link, grant the reward and save, hide this dialog,
	/// then note the reward or close.
	/// </summary>
	public void onButton() {  
		if (m_markWhen == "doneButton") {
			PlayerPrefs.SetString (m_id, "showed");
		}

		if (m_url != null && m_url.Length>0) {
			Application.OpenURL (m_url);
		}
		if (m_rewardCount>0) {
			if (m_rewardLid == "coins") {
				GDataClassScript.Instance.m_coinsCount += m_rewardCount;
			} else if (m_rewardLid == "gems") {
				GDataClassScript.Instance.m_gemsCount += m_rewardCount;
			} else {
				// Any other lid is added as an item, and the returned item info is also appended
				// to the local save through keepInSavedBag.
				keepInSavedBag (GDataClassScript.Instance.getItemInfoBySceneLid (GDataClassScript.Instance.addItem (m_rewardLid, m_itemCategory,m_itemType, m_type, m_rewardCount), true));
			}
			// The server save is sent only when something was granted.
			GDataClassScript.Instance.saveToServer ();
		}

		// The dialog is hidden first. Its parent is destroyed by onShowMsg or, when there is no
		// reward, just below.
		this.gameObject.SetActive (false);
		if (m_rewardCount>0) {
			GDataClassScript.Instance.updateUI ();
			if (m_showRewardNoteTime > 0) {
				// The note is delayed by the given seconds through Invoke on this script.
				Invoke ("onShowMsg", m_showRewardNoteTime);
			} else {
				onShowMsg ();
			}
		} else {
			Destroy (this.gameObject.transform.parent.gameObject);
		}
	}

	/// <summary>
	/// The next map loads the bag from the local save (loadFromLoc), so the granted item is written there
	/// as saveToLoc writes the bag's items (itemToLoc); without a save the bag in memory is the one that is kept.
	/// </summary>
	void keepInSavedBag(Dictionary<string,string> c_item) {
		PlayerScript player = PlayerScript.getPlayerInfo ();
		// The save key is the player's m_work, or "soldier" when no player is found.
		string key = player ? player.m_work : "soldier";
		string saved = PlayerPrefs.GetString (key);
		// Nothing is written when there is no item info or no existing save under that key.
		if (c_item == null || saved == null || saved.Length == 0) {
			return;
		}
		JsonData obj = JsonMapper.ToObject (saved);
		if (!obj.Contains ("bag")) {
			// A missing bag gets a fresh JsonData. LitJson's Add turns it into an array.
			obj ["bag"] = new JsonData ();
		}
		// The item is converted with itemToLoc into the same form that saveToLoc writes.
		obj ["bag"].Add (GDataClassScript.Instance.itemToLoc (c_item));
		PlayerPrefs.SetString (key, obj.ToJson ());
		// Flushes PlayerPrefs to disk at once instead of waiting for the application to quit.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Closes without granting anything, and marks the id only when m_markWhen is "cancelButton".
	/// </summary>
	public void onCancelButton() {
		if (m_markWhen == "cancelButton") {
			PlayerPrefs.SetString (m_id, "showed");
		}
		Destroy (this.gameObject.transform.parent.gameObject);
	}

	void Update () {	
	}
}
