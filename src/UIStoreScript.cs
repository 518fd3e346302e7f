/*
 * Runs a storage screen that moves items between two BagScript panels, m_bag and m_store. Start
 * points the store panel at m_storeLid, loads it, clears its selection and relists it with a null
 * category. Each move saves both panels afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIStoreScript : MonoBehaviour {
	public BagScript m_bag;
	public BagScript m_store;
	public GameObject m_base;
	public GameObject m_objInGame;
	public string m_storeLid = string.Empty;
	// Use this for initialization
	void Start () {
		if (m_store) {
			m_store.m_storeLid = m_storeLid;
			m_store.load();
			m_store.m_curItem = -1;
			m_store.Relist(null);
		}

	}
	public void onToStore () {
		// When GDataClassScript.m_itemList holds 40 or more entries, a localized full-storage note
		// is shown and nothing moves.
		if (GDataClassScript.Instance.m_itemList.Count >= 40) {
			GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("储物箱已满"));
			return;
		}
		m_bag.onMoveItemTo(m_store);

		m_store.save();
		m_bag.save();
	}
	public void onToBag () {
		if (GDataClassScript.Instance.m_sceneItemList.Count >= 12) {
		}
		m_store.onMoveItemTo(m_bag);
		m_store.save();
		m_bag.save();
	}
	public void onClose () {
		// Closing sets game time back to normal and sets the "status" Animator parameter of the
		// in-game object to 0. It then destroys m_base if set, otherwise this object.
		Time.timeScale = 1.0f;
		if (m_objInGame) {
			Animator myAnimator = m_objInGame.GetComponent<Animator>();
			myAnimator.SetInteger("status",(0));
		}
		if (m_base) {
			GameObject.Destroy(m_base);
		} else {
			GameObject.Destroy(this.gameObject);
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
