using UnityEngine;
using LitJson;

/// <summary>
/// The "BuyItemDlg" dialog of the item maker list: shows what making one item costs (its
/// "resList", as the list rows do) and, on Ok, takes those items from the bag and adds the made
/// item. m_delScript closes the maker list, which paused the game, once something is made.
/// </summary>
public class BuyItemScript : MonoBehaviour {

    public OnDeleteThisScript m_delScript;
    string m_lid = string.Empty;

    public void setLid(string c_lid) {
        m_lid = c_lid;
        ItemListScript.showInfo(c_lid, gameObject, 190.0f, 100.0f);
    }

    /// <summary>
    /// All costs are checked before anything is taken, so a shortfall takes nothing.
    /// </summary>
    public void onButtonOk() {
        ResManagerScript l_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
        string l_str = l_rm.getString(l_rm.getIndexByLid(m_lid), "resList");
        JsonData l_json = null;
        if(l_str != null && l_str.Length > 0) {
            l_json = JsonMapper.ToObject(l_str);
        }

        if(GDataClassScript.Instance.isCanAddItem(m_lid, 12) != null) {
            GDataClassScript.Instance.showNote("Your bag is full");
            return;
        }
        if(l_json != null) {
            for(int i = 0; i < l_json.Count; i++) {
                if(GDataClassScript.Instance.getItemCount(l_json[i]["item"].ToString(), true) < (int)l_json[i]["count"]) {
                    GDataClassScript.Instance.showNote("资源不够，需要先取得足够的资源才能制造此物品");
                    return;
                }
            }
            for(int i = 0; i < l_json.Count; i++) {
                GDataClassScript.Instance.removeItem(l_json[i]["item"].ToString(), (int)l_json[i]["count"], true);
            }
        }

        GDataClassScript.Instance.addItem(m_lid);
        GDataClassScript.Instance.updateUI();

        Destroy(gameObject);
        if(m_delScript) {
            m_delScript.onDeleteThisAndContine();
        }
    }

    public void onButtonCancel() {
        Destroy(gameObject);
    }
}
