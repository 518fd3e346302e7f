/*
 * Shows a speech bubble over this object when a Player-tagged collider enters its trigger, and
 * removes it on exit, on closeDlg, or when the object is destroyed. The bubble is a prefab
 * instance parented under the "NewUIAndButton" object, and its label is filled from getStr; in
 * shop mode it also shows a price and a currency icon. m_dlg holds the single live bubble, and
 * every creation path destroys the previous one first. FixedUpdate moves the bubble every physics
 * step so it follows the object. onCommand separately opens a shop dialog stocked with four fixed
 * entries.
 */
using UnityEngine;
using System.Collections.Generic; 
using LitJson; 
 
public class ShowTextDlgScript : MonoBehaviour {
    public string m_text; 
	public List<JsonData> m_msgList; //放的全部對話文 
    /// <summary>
    /// The one bubble this component owns; every path that destroys it also sets it to null so it
    /// is never destroyed twice.
    /// </summary>
    GameObject m_dlg; 
    /////////////////// 
    public bool m_onShop; //是在商店mode
    /// <summary>
    /// "tiled" makes OnTriggerEnter2D load UITextDlgTiled; any other value loads UITextDlg.
    /// </summary>
    public string m_mode = "tiled"; 
    /// <summary>
    /// Added to this object's world position before conversion to screen coordinates; an object at
    /// (3,1) with the default offset puts the bubble at the screen point of (3,3).
    /// </summary>
    public Vector3 m_posAddr = new Vector3(0f,2f,0f); //顯示對話文相對地,虛擬座標系
    public string m_command = string.Empty; //定義這個貼地圖是什麼指令,打開商店....等 
    /// <summary>
    /// Only "gems" selects the gems icon; any other value, including this default, shows the coins
    /// icon.
    /// </summary>
    public string m_currency = "conis"; //當這個不是空string,觸發OnTriggerEnter2D時是用這個東西當貨幣
    public float m_price; 
	void Start () 
	{
	}	
     
    //切成 按鈕觸發
    public void onCommand( string c_command )  
    {   
        // This dialog is not stored in m_dlg, so closeDlg and OnDestroy leave it in place.
        GameObject dlg = (GameObject)Resources.Load("ShopDlg");  
        if (dlg) {
            dlg = GameObject.Instantiate(dlg) as GameObject; 
            // If no object with this name exists, Find returns null and reading transform throws.
            dlg.transform.parent = GameObject.Find("NewUIAndButton").transform;  
            GDataClassScript.Instance.handleUI(dlg); 
            dlg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f,0f);   
            dlg.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f); 
             
            ShopScript tempShop = dlg.GetComponentInChildren<ShopScript>();
            if (tempShop) {
                tempShop.addItem("GunA","coins",1f,1);  
                tempShop.addItem("GunB","coins",1f,1);
                tempShop.addItem("GunC","coins",1f,1);
                tempShop.addItem("GunD","coins",1f,1);
                tempShop.Relist();
            }
        }
    }
     
    public void OnTriggerEnter2D(Collider2D other) 
	{ 
		// Any existing bubble is destroyed before a new one is made, so entering again never
		// stacks two bubbles.
		if (other.tag == "Player") {  
			if (m_dlg) {
				GameObject.Destroy(m_dlg); 
				m_dlg = null; 
			} 
			 
			GameObject dlg = (GameObject)Resources.Load("UITextDlg"); 
            if (m_mode == "tiled") {
                dlg = (GameObject)Resources.Load("UITextDlgTiled");
            }
            else {
                dlg = (GameObject)Resources.Load("UITextDlg"); 
            }
            
			if (dlg) {
				dlg = GameObject.Instantiate(dlg) as GameObject; 
                dlg.transform.parent = GameObject.Find("NewUIAndButton").transform;  
                GDataClassScript.Instance.handleUI(dlg); 
				Vector2 pos = new Vector2(GDataClassScript.Instance.gameXtoScreen1080(transform.position.x + m_posAddr.x),  
                                          GDataClassScript.Instance.gameYtoScreen1080(transform.position.y + m_posAddr.y) );
				dlg.GetComponent<RectTransform>().anchoredPosition = pos;  
                dlg.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f); 
                // The label gets the result of getStr(m_text), not m_text itself.
                dlg.GetComponent<ObjLinkScript>().m_obj.GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr(m_text);
                if (m_onShop) { 
                    dlg.GetComponent<ObjLinkScript>().m_text.text = m_price.ToString();
                    if (m_currency == "gems") {
                        //貨幣是gems
                        Texture2D tempt = (Texture2D)Resources.Load("item/reward/gemsIcon"); 
                        // The sprite covers the whole texture with a centred pivot; if the texture
                        // fails to load, tempt is null and reading width throws.
                        Sprite temp = Sprite.Create(tempt, new Rect(0,0,tempt.width, tempt.height), new Vector2(0.5f, 0.5f));
                        dlg.GetComponent<ObjLinkScript>().m_image.sprite = temp; 
                        // Set to opaque white so the sprite shows in its own colours.
                        dlg.GetComponent<ObjLinkScript>().m_image.GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,1f);
                    }
                    else {
                        //貨幣是coins
                        Texture2D tempt = (Texture2D)Resources.Load("item/reward/coinsIcon"); 
                        Sprite temp = Sprite.Create(tempt, new Rect(0,0,tempt.width, tempt.height), new Vector2(0.5f, 0.5f));
                        dlg.GetComponent<ObjLinkScript>().m_image.sprite = temp;   
                        dlg.GetComponent<ObjLinkScript>().m_image.GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,1f);
                    }
                }
				m_dlg = dlg;
			}
		}
	} 
     
    public void OnTriggerExit2D(Collider2D other) 
	{
        // Exits by colliders not tagged Player leave the bubble in place.
        if (other.tag == "Player") { 
			if (m_dlg) {
				GameObject.Destroy(m_dlg); 
				m_dlg = null; 
			}
        }
    }
     
    public void showText(string c_text) 
	{ 
		// Closes the current bubble first so the new text replaces it; this path always uses
		// UITextDlg, whatever m_mode is.
		closeDlg(); 
		GameObject dlg = (GameObject)Resources.Load("UITextDlg"); 
		if (dlg) {
			dlg = GameObject.Instantiate(dlg) as GameObject; 
            dlg.transform.parent = GameObject.Find("NewUIAndButton").transform;  
            GDataClassScript.Instance.handleUI(dlg); 
			Vector2 pos = new Vector2(GDataClassScript.Instance.gameXtoScreen1080(transform.position.x + m_posAddr.x),  
                                      GDataClassScript.Instance.gameYtoScreen1080(transform.position.y + m_posAddr.y) );
			dlg.GetComponent<RectTransform>().anchoredPosition = pos;    
            dlg.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f); 
            dlg.GetComponent<ObjLinkScript>().m_obj.GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr(c_text);
			m_dlg = dlg;
		}
    }
    
    public void closeDlg() { 
        if (m_dlg) {
            GameObject.Destroy(m_dlg); 
            m_dlg = null; 
        }
    }
     
	 //不管在哪裡被刪除,都會觸發這個 
	void OnDestroy () {  
        // The bubble lives under the UI object, not under this one, so it would outlive this
        // object without this call.
        if (m_dlg) {
			GameObject.Destroy(m_dlg); 
			m_dlg = null; 
		} 
    }
	 
    void FixedUpdate() 
	{
		// Recomputed every physics step while a bubble exists, so it tracks a moving object.
		if (m_dlg) {
			//因為要包成一個FUNCTION,所以重算一次 
			Vector2 pos = new Vector2(GDataClassScript.Instance.gameXtoScreen1080(transform.position.x + m_posAddr.x),  
                                      GDataClassScript.Instance.gameYtoScreen1080(transform.position.y + m_posAddr.y) );
			m_dlg.GetComponent<RectTransform>().anchoredPosition = pos; 
		}
	}
}
