/*
 * Picks a reward when GetReward is called and spawns it in the scene, locally and on other Photon
 * clients. The choice uses a counter stored in PlayerPrefs under m_tag and up to three rate/lid
 * rules. putReward turns a lid into a concrete one, either the coin lid or a theme-based lookup.
 * putRewardByLid then chooses how to show it and builds the object in one of five styles. The
 * "autoEquip" path creates a new item resource with random stats, saves it, sends it to other
 * clients and drops it. The resource manager is found lazily on a scene object named "MapEditor",
 * which must exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GetRewardScript : MonoBehaviour
{
	/// <summary>
	/// Lid dropped when none of the three rate rules matches the current counter.
	/// </summary>
	public string m_baseReward = "lgr1";
	/// <summary>
	/// Overwritten from PlayerPrefs at the start of every GetReward call, so a value set in the
	/// inspector is ignored.
	/// </summary>
	public int m_rewardCount = 0;
	/// <summary>
	/// PlayerPrefs key for the counter; objects that share a tag share one drop sequence.
	/// </summary>
	public string m_tag = "rewardCount";
	/// <summary>
	/// Level for autoEquip generation and for the lgrsomeCoins count. A negative value makes
	/// autoEquip fall back to the c_level argument, then to 1.
	/// </summary>
	public int m_level = -1;

	/// <summary>
	/// m_rewardLid drops when counter % m_rewardRate == m_rewardRate - 1, and a rate of 0 disables
	/// the rule. With rate 6, the counter values 5, 11 and 17 drop this lid.
	/// </summary>
	public string m_rewardLid = string.Empty;
	public int m_rewardRate = 6;
	public string m_rewardLidA = string.Empty;
	/// <summary>
	/// The A and B rules are tested only when the earlier rules fail, so on a tie the earlier rule
	/// wins. With rate 6 and rateA 3, counter 5 matches both (5 % 3 == 2) and m_rewardLid is
	/// chosen.
	/// </summary>
	public int m_rewardRateA = 0;
	public string m_rewardLidB = string.Empty;
	public int m_rewardRateB = 0;
	/// <summary>
	/// When true, putReward maps each lid except "sc" through the theme-based random lookup.
	/// </summary>
	public bool m_useThemeIndex = true;
	/// <summary>
	/// Default show type; reward data for the lid can override it in putRewardByLid.
	/// </summary>
	public string m_showType = "autoIcon";

	public DrawableItemScript m_itemInfo = null;
	public ResManagerScript m_resManager = null;
	/// <summary>
	/// Only the autoIcon and icon paths play the sound.
	/// </summary>
	public bool m_playSound = false;
	// Use this for initialization
	void Start ()
	{
		// putReward and putRewardByLid repeat these lookups, so they also work if they run before
		// Start.
		if (m_itemInfo == null) {
			m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
		}
		if (m_resManager == null) {
			m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		}
	}


	/// <summary>
	/// Runs locally from GetReward and on other clients through photonView.RPC, so every receiving
	/// client performs the lid resolution itself.
	/// </summary>
	[PunRPC]
	public void putReward(string c_lid)
	{
		if (m_itemInfo == null) {
			m_itemInfo = GetComponent<DrawableItemScript>();
		}
		if (m_resManager == null) {
			m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		}
		AutoMapShowScript sc = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
		string rewardid = c_lid;
		// "sc" maps straight to the coin lid and skips the theme lookup.
		if (c_lid == "sc") {
			rewardid = "lgrsomeCoins";
		}
		else if (m_useThemeIndex) {
			// Otherwise the lid is resolved against the current map's theme and colour.
			rewardid = m_resManager.getLidByThemeRandom (sc.m_mapTheme, c_lid, sc.m_mapColor);
		}
		putRewardByLid(rewardid);
	}

	/// <summary>
	/// Builds the scene object for an exact lid. GetReward calls it directly for "b_reward" and
	/// autoEquip drops.
	/// </summary>
	[PunRPC]
	public void putRewardByLid(string c_lid)
	{
		if (m_itemInfo == null) {
			m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
		}
		if (m_resManager == null) {
			m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		}
		AutoMapShowScript sc = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
		string rewardId = c_lid;
		string showType = "icon";
		showType = m_showType;//"icon"; "autoIcon"; "tiled"; "jump";

		// Show type precedence is: the rewardInfo JSON "showType", then a non-empty m_showType
		// from the manager's reward info, then this component's m_showType.
		JsonData info = m_resManager.getJson (m_resManager.getIndexByLid (rewardId), "rewardInfo");
		if (info != null && ((IDictionary)info).Contains ("showType")) {
			showType = info ["showType"].ToString ();
		} else {
			RewardCommonScript rd = m_resManager.getRewardInfo(rewardId);
			if(rd)
			{
				if(rd.m_showType != null && rd.m_showType.Length>0)
					showType = rd.m_showType;
			}
		}
		// autoIcon instantiates the "autoIconBase" prefab at this object's position. The linked
		// m_obj carries the RewardCommonScript that receives the reward data, with m_canEat off.
		if (showType == "autoIcon") {
			if (m_playSound && GDataClassScript.Instance.m_rewardSound) {
				GDataClassScript.Instance.m_rewardSound.Play ();
			}
			GameObject objLink = (GameObject)Resources.Load("autoIconBase");
			objLink = Instantiate( objLink ) as GameObject;
			objLink.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			GameObject rewardBaseObj = objLink.GetComponent<ObjLinkScript>().m_obj;

			RewardCommonScript rewardinfo = rewardBaseObj.GetComponent<RewardCommonScript>();
			rewardinfo.m_index = rewardId;
			rewardinfo.m_showType = "autoIcon";
			rewardinfo.m_canEat = false;

			// Coin lids first get the money/coins category. lgrsomeCoins also gets a count of
			// m_level plus 1..5, so m_level 3 gives 4..8 and the default -1 gives 0..4.
			if(rewardId == "lgr1")
			{
				rewardinfo.m_category = "money";
				rewardinfo.m_type = "coins";
			}
			if(rewardId == "lgrsomeCoins")
			{
				rewardinfo.m_category = "money";
				rewardinfo.m_type = "coins";
				rewardinfo.m_count = m_level + Random.Range(1, 6);
			}

			// JSON data, or otherwise the manager's reward info, overwrites the category and type
			// set above when present.
			if(info != null)
			{
				rewardinfo.m_category = info ["category"].ToString ();
				rewardinfo.m_type = info ["type"].ToString ();
				rewardinfo.m_t = info ["mt"].ToString ();
				rewardinfo.m_level = (int)info ["level"];
				rewardinfo.m_name = info ["itemName"].ToString ();

			}
			else
			{
				RewardCommonScript rd = m_resManager.getRewardInfo(rewardId);
				if(rd)
				{
					rewardinfo.m_category = rd.m_category;
					rewardinfo.m_type = rd.m_type;
					rewardinfo.m_t = rd.m_t;
					rewardinfo.m_level = rd.m_level;
					rewardinfo.m_name = rd.m_name;
				}
			}

			if(rewardBaseObj)
			{
				// For coin lids, a real coin object becomes the visual child, offset by -0.001 on
				// z from the base. Its collider and RewardCommonScript are destroyed so the child
				// cannot be collected separately; the reward data stays on the base.
				if(rewardId == "lgr1" || rewardId == "lgrsomeCoins")
				{
					GameObject moneyObj = m_resManager.makeObjectByLid(rewardId);
					if(moneyObj)
					{
						moneyObj.transform.position = rewardBaseObj.transform.position - new Vector3(0,0,0.001f);
						moneyObj.transform.localScale = rewardBaseObj.transform.lossyScale;
						moneyObj.transform.parent = rewardBaseObj.transform;
						moneyObj.SetActive(true);
						BoxCollider2D boxCollider2d = moneyObj.GetComponent<BoxCollider2D>();
						if(boxCollider2d)
							Destroy(boxCollider2d);
						Destroy(moneyObj.GetComponent<RewardCommonScript>());
					}
				}
				else
				{
					// For other lids the base's own sprite is set, trying the info icon first and
					// then the resource icon.
					SpriteRenderer spriteRenderer = rewardBaseObj.GetComponent<SpriteRenderer>();
					spriteRenderer.sprite = m_resManager.getIconInResUseInfo(rewardId);
					if(spriteRenderer.sprite == null)
					{
						spriteRenderer.sprite = m_resManager.getIconInRes(rewardId);;
					}
				}
				objLink.name = "RewardBaseObj";
			}

		}
		else if (showType == "icon") {
			if (m_playSound && GDataClassScript.Instance.m_rewardSound) {
				GDataClassScript.Instance.m_rewardSound.Play ();
			}
			GameObject rewardBase = (GameObject)Resources.Load("RewardBasePre");
			rewardBase = Instantiate( rewardBase ) as GameObject;

			RewardCommonScript rewardinfo = rewardBase.AddComponent<RewardCommonScript>();
			rewardinfo.m_index = c_lid;
			if(info != null)
			{
				rewardinfo.m_category = info ["category"].ToString ();
				rewardinfo.m_type = info ["type"].ToString ();
				rewardinfo.m_t = info ["mt"].ToString ();
				rewardinfo.m_level = (int)info ["level"];
				rewardinfo.m_name = info ["itemName"].ToString ();

			}
			// Placed one unit above this object, at z 0.
			rewardBase.transform.position = new Vector3(transform.position.x, transform.position.y + 1, 0);
			GameObject rewardBaseObj = rewardBase.GetComponent<ObjLinkScript>().m_obj;
			if(rewardBaseObj)
			{
				// The icon sprite lives on a new child object parented to the linked m_obj.
				GameObject iconObj = new GameObject();
				if(iconObj)
				{
					iconObj.transform.position = rewardBaseObj.transform.position - new Vector3(0,0,0.001f);
					iconObj.transform.localScale = rewardBaseObj.transform.lossyScale;
					iconObj.transform.parent = rewardBaseObj.transform;
				}
				SpriteRenderer spriteRenderer = iconObj.AddComponent<SpriteRenderer>();
				spriteRenderer.sprite = m_resManager.getIconInResUseInfo(c_lid);
				if(spriteRenderer.sprite == null)
				{
					spriteRenderer.sprite = m_resManager.getIconInRes(c_lid);
				}
				rewardBase.name = "RewardBasePre";
			}
		}
		else if (showType == "tiled") {
			DrawableItemScript diScript = gameObject.GetComponent<DrawableItemScript>();
			if (diScript) {
				GameObject newObj = m_resManager.makeObjectByLid (rewardId);
				// If the lid cannot be built, nothing is spawned.
				if (newObj == null) {
					return;
				}
				newObj.transform.position = new Vector3 (diScript.m_atX * sc.m_tiledWdith, diScript.m_atY * sc.m_tiledHeight, 14.0f);
				DrawableItemScript sc1Script = newObj.GetComponent<DrawableItemScript> ();
				newObj.SetActive (true);
				sc1Script.m_sceneMode = gameObject.GetComponent<DrawableItemScript> ().m_sceneMode;
				newObj.SendMessage ("startRun", SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (showType == "jumpIcon") {
			GameObject rewardBase = (GameObject)Resources.Load("RewardBasePre");
			rewardBase = Instantiate( rewardBase ) as GameObject;

			RewardCommonScript rewardinfo = rewardBase.AddComponent<RewardCommonScript>();
			rewardinfo.m_index = c_lid;
			if(info != null)
			{
				rewardinfo.m_category = info ["category"].ToString ();
				rewardinfo.m_type = info ["type"].ToString ();
				rewardinfo.m_t = info ["mt"].ToString ();
				rewardinfo.m_level = (int)info ["level"];
				rewardinfo.m_name = info ["itemName"].ToString ();

			}
			else
			{
				RewardCommonScript rd = m_resManager.getRewardInfo(rewardId);
				if(rd)
				{
					rewardinfo.m_category = rd.m_category;
					rewardinfo.m_type = rd.m_type;
					rewardinfo.m_t = rd.m_t;
					rewardinfo.m_level = rd.m_level;
					rewardinfo.m_name = rd.m_name;
					rewardinfo.m_hp = rd.m_hp;
					rewardinfo.m_mp = rd.m_mp;
					rewardinfo.m_hpR = rd.m_hpR;
					rewardinfo.m_mpR = rd.m_mpR;

				}
			}
			// Superseded by the position set further down, which drops the +1 offset.
			rewardBase.transform.position = new Vector3(transform.position.x, transform.position.y + 1, 0);
			if(rewardinfo.m_type == "gun")
			{
				ShowTextDlgScript showTextDlgScript = rewardBase.AddComponent<ShowTextDlgScript>();
				showTextDlgScript.m_mode = string.Empty;
				showTextDlgScript.m_text = GDataClassScript.Instance.getStr("Pick up"); 
			}
			GameObject rewardBaseObj = rewardBase.GetComponent<ObjLinkScript>().m_obj;
			if(rewardBaseObj)
			{
				if(rewardId == "lgr1" || rewardId == "lgrsomeCoins")
				{
					GameObject moneyObj = m_resManager.makeObjectByLid(rewardId);
					if(moneyObj)
					{
						moneyObj.transform.position = rewardBaseObj.transform.position - new Vector3(0,0,0.001f);
						moneyObj.transform.localScale = rewardBaseObj.transform.lossyScale;
						moneyObj.transform.parent = rewardBaseObj.transform;
						moneyObj.SetActive(true);
						BoxCollider2D boxCollider2d = moneyObj.GetComponent<BoxCollider2D>();
						if(boxCollider2d)
							Destroy(boxCollider2d);
						Destroy(moneyObj.GetComponent<RewardCommonScript>());
					}
				}
				else
				{
					GameObject iconObj = new GameObject();
					if(iconObj)
					{
						iconObj.transform.position = rewardBaseObj.transform.position - new Vector3(0,0,0.001f);
						iconObj.transform.localScale = rewardBaseObj.transform.lossyScale;
						iconObj.transform.parent = rewardBaseObj.transform;
					}
					SpriteRenderer spriteRenderer = iconObj.AddComponent<SpriteRenderer>();
					spriteRenderer.sprite = m_resManager.getIconInResUseInfo(rewardId);
					if(spriteRenderer.sprite == null)
					{
						spriteRenderer.sprite = m_resManager.getIconInRes(rewardId);
					}
				}
				rewardBase.name = "RewardBasePre";
			}
			GameObject newObj = rewardBase;
			if(newObj)
			{
				newObj.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
				newObj.SetActive(true);
				newObj.SendMessage("startRun",SendMessageOptions.DontRequireReceiver);
				// Making the collider a trigger lets the reward overlap other colliders instead of
				// colliding with them.
				BoxCollider2D boxCollider2d = newObj.GetComponent<BoxCollider2D>();
				if(boxCollider2d)
				{
					boxCollider2d.isTrigger = true;
				}
				Rigidbody2D rigidbody = newObj.GetComponent<Rigidbody2D>();
				if(rigidbody == null)
				{
					rigidbody = newObj.AddComponent<Rigidbody2D>();
				}
				if(rigidbody)
				{
					// Both branches leave the body dynamic, and mass and gravity scale 4 give a
					// heavy fall.
					if ((newObj.tag == "enemy"))
						rigidbody.isKinematic = false;
					else 
						rigidbody.isKinematic = false;
					rigidbody.mass = 4;
					rigidbody.gravityScale = 4;
					// The current layer name is read before the switch to "dust" below. Swapping
					// these lines would hand the timer "dust" instead.
					AutoSetLayerScript autoSetLayerScript = newObj.AddComponent<AutoSetLayerScript> ();
					autoSetLayerScript.setTimer (30, LayerMask.LayerToName (newObj.layer));

					newObj.layer = LayerMask.NameToLayer("dust");
					SimGroundScript simGroundScript = newObj.AddComponent<SimGroundScript> ();
					simGroundScript.setLen (3, 0.5f);
					simGroundScript.loadShadow ();
					// The force is applied at this object's position. x = Range(1,1800) - 900
					// gives -899..899, and y = Range(1,4000) + 1000 gives 1001..4999, so the
					// reward is tossed upward with a random sideways push.
					rigidbody.AddForceAtPosition (new Vector2 (Random.Range (1, 1800) - 900, Random.Range (1, 4000) + 1000), new Vector2 (transform.position.x, transform.position.y), ForceMode2D.Force);
				}
			}
		}
		else if (showType == "jump") {
			GameObject newObj = m_resManager.makeObjectByLid (rewardId);
			if(newObj == null)
			{
				return;
			}
			if(newObj)
			{
				newObj.SetActive(true);
			}
			RewardCommonScript rewardinfo = newObj.GetComponent<RewardCommonScript>();
			if(rewardinfo == null)
			{
				return;
			}
			if(rewardinfo.m_type == "gun")
			{
				ShowTextDlgScript showTextDlgScript = newObj.AddComponent<ShowTextDlgScript>();
				showTextDlgScript.m_mode = string.Empty;
				showTextDlgScript.m_text = GDataClassScript.Instance.getStr("Pick up"); 
			}
			// The object is tagged and layered as a reward, then moved to TransparentFX below. The
			// timer gets "reward" as the layer name to use after 30.
			newObj.tag = "reward";
			newObj.layer = LayerMask.NameToLayer("reward");

			newObj.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
			newObj.SetActive(true);
			newObj.SendMessage("startRun",SendMessageOptions.DontRequireReceiver);
			BoxCollider2D boxCollider2d = newObj.GetComponent<BoxCollider2D>();
			// A trigger collider is added only when none exists; an existing collider keeps its
			// settings.
			if(boxCollider2d == null)
			{
				boxCollider2d = newObj.AddComponent<BoxCollider2D>();
				boxCollider2d.isTrigger = true;
			}
			Rigidbody2D rigidbody = newObj.GetComponent<Rigidbody2D>();
			if(rigidbody == null)
			{
				rigidbody = newObj.AddComponent<Rigidbody2D>();
			}
			if(rigidbody)
			{
				if ((newObj.tag == "enemy"))
					rigidbody.isKinematic = false;
				else 
					rigidbody.isKinematic = false;
				rigidbody.mass = 4;
				rigidbody.gravityScale = 4;
				AutoSetLayerScript autoSetLayerScript = newObj.AddComponent<AutoSetLayerScript>();
				autoSetLayerScript.setTimer (30, "reward");

				newObj.layer = LayerMask.NameToLayer ("TransparentFX");
				newObj.AddComponent<jumpDust>();
				SimGroundScript simGroundScript = newObj.AddComponent<SimGroundScript>();
				simGroundScript.setLen(3,0.5f);
				simGroundScript.loadShadow();
				rigidbody.AddForceAtPosition(new Vector2(Random.Range(1,1800) - 900, Random.Range(1,4000) + 1000), new Vector2(transform.position.x, transform.position.y), ForceMode2D.Force);
			}
		}
	}

	/// <summary>
	/// Not an RPC: only the calling client advances the counter, then it spawns the reward locally
	/// and broadcasts it.
	/// </summary>
	public void GetReward(int c_level = -1)
	{
		PhotonView photonView = GetComponent<PhotonView>();
		string rewardId = string.Empty;

		// Example of the counter: a stored 50000 increments to 50001, exceeds the limit and resets
		// to 0. The new value is saved before anything spawns.
		m_rewardCount = PlayerPrefs.GetInt (m_tag);
		if(m_rewardRate != 0 && m_rewardCount % m_rewardRate == m_rewardRate - 1)
		{
			rewardId = m_rewardLid;
		}
		else if(m_rewardRateA != 0 && m_rewardCount % m_rewardRateA == m_rewardRateA - 1)
		{
			rewardId = m_rewardLidA;
		}
		else if(m_rewardRateB != 0 && m_rewardCount % m_rewardRateB == m_rewardRateB - 1)
		{
			rewardId = m_rewardLidB;
		}
		else
		{
			rewardId = m_baseReward;
		}
		m_rewardCount++;
		if (m_rewardCount > 50000) {
			m_rewardCount = 0;
		}
		PlayerPrefs.SetInt (m_tag, m_rewardCount);
		Debug.Log("rewardid: " + rewardId);

		// "b_reward" drops ten coin rewards locally and sends no RPC.
		if(rewardId == "b_reward")
		{
			for(int i = 0; i < 10; i++)
			{
				putRewardByLid("lgr1");
				Debug.Log("rewardid : lgr1");
			}
		}
		else if (rewardId != null && rewardId.Length > 0 && rewardId != "autoEquip" && rewardId != "b_reward") {
			putReward(rewardId);
			if(photonView) photonView.RPC("putReward", PhotonTargets.Others, rewardId);
		} else if (rewardId == "autoEquip") {
			// If no DrawableItemScript can be found, autoEquip does nothing.
			DrawableItemScript diInfo = m_itemInfo;
			if(diInfo == null)
			{
				m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
			}
			if (m_itemInfo == null)
			{
				return;
			}
			if(m_itemInfo.m_resManager == null)
			{
				m_itemInfo.m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
			}
			if(m_resManager == null)
			{
				m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
			}
			int rateJr = PlayerPrefs.GetInt(m_itemInfo.m_lid);
			float atkR = 0.0f;
			float def = 0.0f;
			float firedef = 0.0f;
			float fireatt = 0.0f;
			float iceatt = 0.0f;
			float icedef = 0.0f;
			float flashatt = 0.0f;
			float flashdef = 0.0f;
			float poisonatt = 0.0f;
			float poisondef = 0.0f;
			float green =(float) 255 / 255;
			float plus = green / 10;
			float flash = 0.0f;
			string category = "weapon";

			List<Dictionary<string, string>> listInfo = null;

			// Level falls back from m_level to c_level to 1.
			int lv = m_level;
			if(lv < 0)
			{
				lv = c_level;
			}
			if(lv < 0)
			{
				lv = 1;
			}
			// In "sfGame" the level lookup is made with "sfGame" as its first argument.
			if (GDataClassScript.Instance.m_curGame == "sfGame")
			{
				listInfo = m_resManager.getInfosByIndexAndLevel("sfGame", string.Empty, lv);
			}
			else
			{
				listInfo = m_resManager.getInfosByIndexAndLevel(string.Empty, string.Empty, lv);
			}
			if(listInfo == null || listInfo.Count <= 0)
				return;

			// Only the first ten entries at most are candidates. Range(0, range) on ints returns
			// 0..range-1.
			int range = listInfo.Count;
			if(range > 10) range = 10;

			int randomIndex = Random.Range(0, range);
			Dictionary<string, string> orig = listInfo[randomIndex];
			
			// Works on a copy so the source entry is not modified. The copy gets a new lid of
			// "lgr" plus the value of GetLongTime.
			Dictionary<string, string> rew = new Dictionary<string, string>(orig);
			string lidi = "lgr" + GDataClassScript.Instance.GetLongTime();
			rew["lid"] = lidi;

			// Type and level come from the source item's reward info; rewardInfo JSON overrides
			// them when present.
			RewardCommonScript rc = m_itemInfo.m_resManager.getRewardInfo(orig["lid"].ToString());
			bool bWeapon = false;
			string type = string.Empty;
			int level = 1;
			if(rc)
			{
				type = rc.m_type;
				level = rc.m_level;
			}
			JsonData res = m_itemInfo.m_resManager.getJson(m_itemInfo.m_resManager.getIndexByLid(orig["lid"].ToString()), "rewardInfo");
			if(res != null)
			{
				type = res["type"].ToString();
				level = (int)res["level"];
			}
			// Weapon types get an attack ratio and the others get defence. At level 5, Range(5,10)
			// gives 5..9, so atkR is 0.05..0.09 and def is 0.02..0.036. At level 1 the result is
			// always 0.01.
			if(type == "aex" ||
				type == "torch" ||
				type == "weapon" ||
				type == "knife" ||
				type == "sword" ||
				type == "gun"
				)
			{
				bWeapon = true;
			}
			if(bWeapon)
			{
				atkR = UnityEngine.Random.Range(level, level * 2) / 100.0f;
			}
			else
			{
				def = UnityEngine.Random.Range(level, level * 2) / 100.0f * 0.4f;
			}
			// The setters below target m_list.Count - 1, which relies on addRes appending the new
			// entry at the end of m_list.
			m_itemInfo.m_resManager.addRes(rew);
			m_itemInfo.m_resManager.setString(m_itemInfo.m_resManager.m_list.Count-1, "index", lidi, true);
			m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "atkR", atkR, false);
			m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "def", def, false);
			m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "poisonAttR", poisonatt, false);
			m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "poisonDefR", poisondef, false);
			m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "fireAttR", firedef, false);
			m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "fireDefR", fireatt, false);
			m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "iceAttR", icedef, false);
			m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "iceDefR", iceatt, false);
			m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "flashAttR", flash, false);
			m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "flashDefR", flash, false);
			// Durability is 40..79 for swords and 10..18 for aex, torch and weapon. Every other
			// type, knife and gun included, gets -1.
			if(type == "sword")
			{
				m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "durability", UnityEngine.Random.Range(40,80), false);
			}
			else if (type == "aex" || type == "torch" || type == "weapon" )
			{
				m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "durability", UnityEngine.Random.Range(10,19), false);
			}
			else
			{
				m_itemInfo.m_resManager.setFloat(m_itemInfo.m_resManager.m_list.Count-1, "durability", -1, false);
			}

			string bgName;
			byte[] bgData;
			// The new resource is serialized and saved locally, then sent with this position to
			// other clients. It is only dropped last, after the resource exists to be looked up.
			string jsonString = m_itemInfo.m_resManager.getResJsonByLid(lidi, out bgName, out bgData);
			m_itemInfo.m_resManager.saveAResByLid(lidi, jsonString, bgName, bgData);
			if(photonView)
				photonView.RPC("putAndSaveItemByLidRPC", PhotonTargets.Others, lidi, transform.position.x, transform.position.y, transform.position.z, 5.0f, jsonString, bgName, bgData);
			putRewardByLid(lidi);
		}

	}
}
