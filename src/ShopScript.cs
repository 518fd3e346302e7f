/*
 * Builds a shop panel of item buttons from a list of string dictionaries and sells those items for
 * coins, gems, a reward ad or a Unity IAP product. addItem fills m_list and skips ids it already
 * holds, Relist turns each entry into a laid-out button, onButtonClick selects an entry (and
 * starts ad or IAP flows right away), and onBuy spends currency and puts the item in the player's
 * bag through GDataClassScript. The IAP controller and extension provider are static, so every
 * ShopScript instance shares one store initialization; ProcessPurchase credits gems for the two
 * gem product ids. relistSelect reads the buttons Relist created, so Relist must run before it.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.Purchasing;
using System;
using UnityEngine.SceneManagement;

public class ShopScript : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Set to "gems" on the dialog spawned by onBuyGems; Start hides both buy buttons for that
	/// type.
	/// </summary>
	public string m_type = string.Empty;
	public GameObject m_content;
	public ResManagerScript m_rm;
	public UIToolBarScript m_toolbar;
	/// <summary>
	/// Index into m_list of the selected entry; Relist shows its name and note, and onBuy indexes
	/// m_list with it directly, so it must be valid whenever onBuy runs.
	/// </summary>
	public int m_curItem;
	/// <summary>
	/// Each entry holds the string keys itemid, type, itemcategory, itemtype, name, note, currency,
	/// price, count and image; price and count are stored as text.
	/// </summary>
	public List<Dictionary<string,string>> m_list;
	/// <summary>
	/// Buttons made by the last Relist, in m_list order; it stays null until Relist first runs, and
	/// relistSelect walks it.
	/// </summary>
	private List<GameObject> m_objList;
	public Sprite m_gemsIcon;
	public Sprite m_defaultImage;
	public Sprite m_selectImage;
	public Text m_coinsText;
	public Text m_gemsText;
	public GameObject m_buyButton;
	public GameObject m_buyGemsButton;

	[DllImport("__Internal")]
	private static extern int _buyItem(string c_id, string msg);

	/// <summary>
	/// Purchasing setup runs on every shop instance, but InitializePurchasing returns early once
	/// the shared controller exists.
	/// </summary>
	void Start () {
		InitializePurchasing ();
		if (GDataClassScript.Instance.m_userPhotonServer) {
			PhotonNetwork.getShopList("abc","food");
		}
		if (m_type == "gems") {
			m_buyButton.SetActive(false);
			m_buyGemsButton.SetActive(false);
		}
	}

/// ----------------------Unity IAP 購買---------------------------

	private static IStoreController m_StoreController; //物品控制器
	/// <summary>
	/// Static, so a store initialized by one shop instance serves all later instances.
	/// </summary>
	private static IExtensionProvider m_StoreExtensionProvider; //扩展物品控制器，比如控制苹果相关的扩展

	// 是否初始化成功
	private bool IsInitialized()
	{

		// Both references are set together only in OnInitialized, so this is true only after the
		// asynchronous init succeeded.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	/// <summary>
	/// blnRestore is true while a restore request is pending and is cleared by HandleRestored.
	/// </summary>
	private bool blnRestore = false;
	private bool blnPressRestore = false;
	//初始化
	private void InitializePurchasing()
	{
		// Returns early when a previous initialization already stored the controller, so repeated
		// calls from Relist or new shop instances don't re-run setup.
		if (IsInitialized())
		{
			GDataClassScript.Instance.saveLog("log","InitializePurchasing失败");
			Debug.Log("初始化失败");
			return;
		}
		var module = StandardPurchasingModule.Instance();
		module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
		var builder = ConfigurationBuilder.Instance(module);

		ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
	
			// Each catalog product is registered under its client id; when store-specific ids
			// exist they are mapped per store, otherwise the client id is used on every store.
			foreach (var item in catalog.allProducts)
			{
			// item.id 项目在客户端的编号
					if (item.allStoreIDs.Count > 0)
					{
						var ids = new IDs();
						foreach (var storeID in item.allStoreIDs)
						{
							ids.Add(storeID.id, storeID.store);
							Debug.Log("stordId:" + storeID.id + ", " + storeID.store);
						}
						builder.AddProduct(item.id, item.type, ids);
					}
					else
						builder.AddProduct(item.id, item.type);
				}
				// Initialization is asynchronous: the outcome arrives later in OnInitialized or
				// OnInitializeFailed, so the "ok" log only means the request was sent.
				UnityPurchasing.Initialize(this, builder);
		GDataClassScript.Instance.saveLog ("log", "InitializePurchasing ok");
	}


	public void OnRestore() {
		// No restore in the editor
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			Debug.Log("Restore success!");
		}
		else
		{
			// If RestorePurchases returns early (not initialized or a non-Apple platform),
			// HandleRestored is never called and blnRestore stays true.
			blnRestore = true;
			// Call the API Restore and repeat the logic in the Restore Transaction callback 呼叫恢復其餘介面，在恢復交易回撥中重複邏輯
			RestorePurchases();
			
			blnPressRestore = true;
		}
	}
	
	

	//--- 按id购买
	void BuyProductID(string productId)
	{

		// productId is the catalog id given to addItem; success is reported later through
		// ProcessPurchase and failure through OnPurchaseFailed.
		if (IsInitialized())
		{
			GDataClassScript.Instance.saveLog ("log", "BuyProductID Buy ProductID: " + productId);
			Debug.Log("Buy ProductID: " + productId);
			Product product = m_StoreController.products.WithID(productId); //找到对应的物品
			// An unknown or unavailable product only produces a log entry; nothing is shown to the
			// player.
			if (product != null && product.availableToPurchase)
			{

				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);//购买
			}
			else
			{

				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			GDataClassScript.Instance.saveLog ("log", "BuyProductID 没出初始化: " + productId);
			Debug.Log("没出初始化");
		}
	}

	//---  2恢复
	public void RestorePurchases()
	{

		if (!IsInitialized())
		{

			Debug.Log("没出初始化");
			return;
		}
		// Restore goes through the Apple extension, so it works only on iPhone and macOS players.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions(HandleRestored);

		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	void HandleRestored(bool result) {
		blnRestore = false;
		if (result) {
			Debug.Log("Restore success!");
		}
		else
		{
			Debug.Log("Restore Failed!");
		}
	}

	/// <summary>
	/// Storing both references is what makes IsInitialized true and allows BuyProductID and the
	/// store prices in Relist.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		Debug.Log("OnInitialized: PASS");
		GDataClassScript.Instance.saveLog ("log", "OnInitialized: PASS");

		m_StoreController = controller; //初始化成功……
		m_StoreExtensionProvider = extensions;//初始化成功……
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		GDataClassScript.Instance.saveLog ("log", "OnInitializeFailed InitializationFailureReason:" + error);

		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	// 自动处理购买--如果购买后要做什么，在这里处理
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Only "100gems" and "500gems" add gems; any other product is still completed with no
		// reward. Gems are saved locally before returning Complete, which tells Unity IAP the
		// purchase is done and need not be redelivered.
		if(args.purchasedProduct.definition.id == "100gems")
		{
			GDataClassScript.Instance.m_gemsCount += 100;
			GDataClassScript.Instance.updateUI();
			GDataClassScript.Instance.saveGemsToLoc();
		}
		if(args.purchasedProduct.definition.id == "500gems")
		{
			GDataClassScript.Instance.m_gemsCount += 500;
			GDataClassScript.Instance.updateUI();
			GDataClassScript.Instance.saveGemsToLoc();
		}
		Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		return PurchaseProcessingResult.Complete;
	}

	
	// 购买失败处理 
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// Logs the store-specific id, which can differ from the catalog id used to buy.
		GDataClassScript.Instance.saveLog ("log", string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
/// ----------------------Unity IAP 購買結束---------------------------


	public int addItem(string c_lid, string c_currency="gems", float price=1,int c_count=1,string c_image="",string c_title="",string c_note=""){
		// Item metadata comes from the "rewardInfo" JSON of the resource entry, or else from a
		// RewardCommonScript on an object created for the lid; each of those JSON keys must be
		// present.
		string itemCategory = string.Empty;
		string itemType = string.Empty;
		string itemMt = string.Empty;
		string itemName = string.Empty;
		// Looks up MapEditor on every call rather than using m_rm, so a MapEditor object must
		// exist in the scene.
		ResManagerScript rm = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		JsonData rJson = rm.getJson(rm.getIndexByLid (c_lid), "rewardInfo");
		if (rJson != null) {
			itemCategory = rJson ["category"].ToString ();
			itemType = rJson ["type"].ToString ();
			itemMt = rJson ["mt"].ToString ();
			itemName = rJson ["itemName"].ToString ();
		} else {
			GameObject o = ResManagerScript.getGameObjectByLid (c_lid);
			if (o) {
				RewardCommonScript rcs = o.GetComponent<RewardCommonScript> ();
				if (rcs) {
					itemCategory = rcs.m_category;
					itemType = rcs.m_type;
					itemMt = rcs.m_t;
					itemName = rcs.m_name;
				}
				DrawableItemScript dis = o.GetComponent<DrawableItemScript> ();
				// The object made only for reading metadata is destroyed unless its resource type
				// is "pre".
				if (dis && dis.m_resType != "pre") {
					GameObject.Destroy (o);
				}
			}
		}


		if (m_list == null) {
			m_list = new List<Dictionary<string, string>> ();
		}

		Dictionary<string,string> conItem = null;
		int index = 0;
		// Linear search by itemid; when the id is already listed its index is returned and the
		// other arguments are ignored.
		for (index=0; index<m_list.Count; index++) {
			Dictionary<string,string> it= m_list [index];
			string itemLid = string.Empty;
			it.TryGetValue ("itemid", out itemLid);
			if (itemLid == c_lid) {
				conItem = it;
				break;
			}
		}
		if (conItem != null) {
			// 1直接更改
			return index;
		}
		// 2 没有就推进去
		conItem = new Dictionary<string, string> ();
		conItem.Add ("itemid", c_lid);
		conItem.Add ("type", itemMt);
		conItem.Add ("itemcategory", itemCategory);
		conItem.Add ("itemtype", itemType);
		// An empty title or note falls back to the item's own name or the resource's "note"
		// string.
		if (c_title.Length > 0) {
			conItem.Add ("name", c_title);
		} else {
			conItem.Add ("name", itemName);
		}
		if (c_note.Length > 0) {
			conItem.Add ("note", c_note);
		} else {
			conItem.Add ("note", rm.getString (rm.getIndexByLid (c_lid), "note"));
		}

		conItem.Add ("currency", c_currency);
		// Example: price 0.99f is stored as "0.99"; onBuy and Relist read it back as text.
		conItem.Add ("price", price.ToString());
		conItem.Add ("count", c_count.ToString());
		conItem.Add ("image", c_image);
		
		m_list.Add (conItem);
		// Returns the new entry's index, e.g. 2 when the list held two entries.
		return m_list.Count-1;
	}



	/// <summary>
	/// Coins and gems entries are only selected here and paid for in onBuy; ad and IAP entries
	/// start their flow as soon as they are clicked.
	/// </summary>
	public void onButtonClick(GameObject c_obj){
		GameObject o = c_obj;
		ButtonInfoScript abs = o.GetComponent<ButtonInfoScript> ();
		if (abs.m_buttonIndex < 0 || abs.m_buttonIndex >= m_list.Count) {
			return;
		}
		// Entries whose type is not "m" and whose item count is already above zero count as owned
		// and cannot be selected.
		if(m_list[abs.m_buttonIndex]["type"].ToString() != "m" && GDataClassScript.Instance.getItemCount(m_list[abs.m_buttonIndex]["itemid"])>0){
			return;
		}
		m_curItem = abs.m_buttonIndex;
		Dictionary<string,string> conItem = m_list [m_curItem];
		string itemLid = string.Empty;
		conItem.TryGetValue ("itemid", out itemLid);
		string itemCategory = string.Empty;
		conItem.TryGetValue ("itemcategory", out itemCategory);
		string itemType = string.Empty;
		conItem.TryGetValue ("itemtype", out itemType);
		string type = string.Empty;
		conItem.TryGetValue ("type", out type);
		string price = string.Empty;
		conItem.TryGetValue ("price", out price);
		if (conItem ["currency"] == "ad") {
			GDataClassScript.Instance.showRewardAd ();
		}
		if (conItem ["currency"] == "iap") {
			Debug.Log ("iap");
			BuyProductID (itemLid);
		}

		relistSelect ();
	}
	/// <summary>
	/// Shows the owned badge on owned non-"m" items and gives the selected button m_selectImage,
	/// every other button m_defaultImage.
	/// </summary>
	public void relistSelect(){
		for (int i=0; i<m_objList.Count; ++i) {
			GameObject o = m_objList[i];
			ButtonInfoScript abs = o.GetComponent<ButtonInfoScript> ();
			//  判断物品是否已经袥购买
			shopButtonScript sbs = o.GetComponent<shopButtonScript> ();
			if( m_list[abs.m_buttonIndex]["type"].ToString() != "m" && GDataClassScript.Instance.getItemCount(m_list[abs.m_buttonIndex]["itemid"])>0){
				sbs.m_buyedImage.SetActive(true);
				sbs.m_priceTextAndImage.SetActive(false);
				sbs.m_priceText.SetActive(false);
				sbs.m_priceImage.SetActive(false);
			}
			if(m_curItem == abs.m_buttonIndex)
			{
				o.GetComponent<Image>().sprite = this.m_selectImage;
				
			}
			else
			{
				o.GetComponent<Image>().sprite = this.m_defaultImage;
			}
			
		}
	}
	/// <summary>
	/// Order matters: the bag check runs first, then the currency check and deduction, and ad or
	/// IAP entries return before any item is added here.
	/// </summary>
	public void onBuy(){
		Dictionary<string,string> conItem = m_list [m_curItem];
		string itemLid = string.Empty;
		conItem.TryGetValue ("itemid", out itemLid);
		string itemCategory = string.Empty;
		conItem.TryGetValue ("itemcategory", out itemCategory);
		string itemType = string.Empty;
		conItem.TryGetValue ("itemtype", out itemType);
		string type = string.Empty;
		conItem.TryGetValue ("type", out type);
		string price = string.Empty;
		conItem.TryGetValue ("price", out price);
		// A non-null result from isCanAddItem is treated as a full bag, and nothing is spent.
		if (GDataClassScript.Instance.isCanAddItem (itemLid, 12) != null) {
			GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("Your bag is full"));
			return;
		}
		Debug.Log("currency: " + conItem["currency"]);
		if (conItem ["currency"] == "coins") {
			// The price is compared as a float but subtracted truncated to int: price "2.5" with 3
			// coins passes and takes 2 coins.
			if(float.Parse(price) > GDataClassScript.Instance.m_coinsCount) {
				GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("金币不够"));
				return;
			}
			GDataClassScript.Instance.m_coinsCount -= (int)float.Parse(price);
		}
		if (conItem ["currency"] == "gems") {
			if(float.Parse(price) > GDataClassScript.Instance.m_gemsCount) {
				GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("宝石不够"));
				return;
			}
			GDataClassScript.Instance.m_gemsCount -= (int)float.Parse(price);
		}

		if (conItem ["currency"] == "ad") {
			GDataClassScript.Instance.showRewardAd ();
			return;
		}
		if (conItem ["currency"] == "iap") {
			Debug.Log ("iap: " + itemLid);
			BuyProductID (itemLid);
			return;
		}

		// The shared UI and this panel's counters are refreshed only after a coins or gems
		// deduction.
		GDataClassScript.Instance.updateUI();
		m_coinsText.text = GDataClassScript.Instance.m_coinsCount.ToString();
		m_gemsText.text = GDataClassScript.Instance.m_gemsCount.ToString();
		Debug.Log("buy item lid: " + itemLid);
		// addItem returns the lid of the bag item, which the toolbar then adds, selects and
		// redraws.
		string newItemLid = GDataClassScript.Instance.addItem(itemLid, 
		                                                      itemCategory, 
		                                                      itemType,
		                                                      type,
		                                                      1);
		GameObject go = GameObject.Find ("UIItemMenu");
		if (go) {
			UIToolBarScript tsf = go.GetComponent<UIToolBarScript> ();
			if (tsf) {
				tsf.tryAdd (newItemLid);
				tsf.m_curLid = newItemLid;
				tsf.Relist (false);
			}
		}
		relistSelect ();
	}

	private void updatePlayerInfo(){
		GameObject go = GameObject.Find ("Player");
		GameObject image = GameObject.Find ("PlayerImage");
		if (go && image) {
			image.GetComponent<Image>().sprite = go.GetComponent<SpriteRenderer>().sprite;
		}
	}

	/// <summary>
	/// Spawns the ShopDlg prefab under this object with time paused, fills it with two gem offers,
	/// and marks it as a gems shop so its buy buttons are hidden.
	/// </summary>
	public void onBuyGems(){
		Time.timeScale = 0;
		GameObject dlg = (GameObject)Resources.Load ("ShopDlg");
		if (dlg) {
			dlg = (GameObject)GameObject.Instantiate(dlg);
			dlg.transform.parent = gameObject.transform;
			GDataClassScript.Instance.handleUI(dlg);
			// Position and scale are reset after reparenting so the dialog sits at its anchor at
			// unit scale.
			dlg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			dlg.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
			ShopScript ss = dlg.GetComponentInChildren<ShopScript>();
			if(ss){
				// The first offer is paid by a reward ad and the second by IAP; 0.99 is only the
				// fallback price text shown when the store price is unavailable.
				ss.addItem("com.fenvato.dungeongame.10gems",
				           "ad",
				           1,
				           10,
				           "item/reward/gemsIcon",
				           "10个宝石",
				           "10个宝石");


				ss.addItem("100gems",
				           "iap",
				           0.99f,
				           100,
				           "item/reward/gemsIcon",
				           "100个宝石",
				           "10个宝石");
				
				ss.m_type = "gems";
				ss.m_buyButton.SetActive(false);
				ss.m_buyGemsButton.SetActive(false);
				ss.Relist();
			}
		}
	}

	/// <summary>
	/// Destroys the old buttons and rebuilds one per m_list entry; ShopCoinsText and ShopGemsText
	/// must exist, since their components are read without checks.
	/// </summary>
	public void Relist(){
		if (m_objList == null) {
			m_objList = new List<GameObject>();
		}
		if (m_objList != null) {
			foreach(GameObject o in m_objList){
				Destroy(o);
			}
		}
		if (m_objList != null) {
			m_objList.Clear();
		}

		GameObject coinsTextObj = GameObject.Find ("ShopCoinsText");
		GameObject gemsTextObj = GameObject.Find ("ShopGemsText");
		coinsTextObj.GetComponent<Text> ().text = GDataClassScript.Instance.m_coinsCount.ToString ();
		gemsTextObj.GetComponent<Text> ().text = GDataClassScript.Instance.m_gemsCount.ToString ();

		if (m_list == null){
			return;
		}
		RectTransform transform = m_content.GetComponent<RectTransform>();
		transform.anchoredPosition = new Vector2(0, 0);
		transform.sizeDelta = gameObject.GetComponent<RectTransform>().sizeDelta;
		
		// Layout: margin xs 3, square cells of 198. For a content width of 606, (600/198) gives 3
		// columns, and the gap xdist is (606-6-594)/4 = 1.5.
		float xs = 3;
		float w = 198;
		float h = w;
		float xdist = (w / 2);
		xdist = 0;
		float wdist = 0;
		float hdist = (h / 2);
		xdist = 0;
		wdist = (int)((transform.sizeDelta.x - xs * 2) / (w + xdist )) ;
		xdist = (transform.sizeDelta.x - xs * 2 - wdist * w) / (wdist + 1);
		

		float x = xdist + xs;
		float y = -xdist - xs;
		// Start positions
		
		float vw = (transform.sizeDelta.x - ((xs + xdist) * 2) - xdist) / 2;
		if(Screen.height > Screen.width)
		{
			vw = transform.sizeDelta.x - xdist * 2 - xs * 2;
		}

		for (int i=0; i<m_list.Count; ++i) {
			Dictionary<string,string> conItem = m_list [i];
			string C_Id = string.Empty;
			conItem.TryGetValue ("itemid", out C_Id);
			// Only the selected entry fills the shared name and note labels.
			if(i==m_curItem)
			{
				GameObject vgo = GameObject.Find ("ShopNameLabel");
				if (vgo) {
					vgo.GetComponent<Text> ().text = conItem ["name"];
				}
				vgo = GameObject.Find ("ShopNoteLabel");
				if (vgo) {
					vgo.GetComponent<Text> ().text = conItem ["note"];
				}
			}
			
			if(m_rm == null){
				m_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
			}
			
			GameObject button = null;
			button = (GameObject)Resources.Load ("UIShopButton");
			button = (GameObject)GameObject.Instantiate(button);
			m_objList.Add(button);
			button.transform.parent = m_content.transform;
			
			RectTransform vrt = button.GetComponent<RectTransform>();
			vrt.anchoredPosition = new Vector2(x, y);
			vrt.sizeDelta = new Vector2 (vw, h);
			
			ButtonInfoScript bis = button.GetComponent<ButtonInfoScript>();
			if (bis) {
				bis.m_buttonID = C_Id;
			}
			shopButtonScript sbs = button.GetComponent<shopButtonScript> ();
			if (sbs) {
				sbs.m_title.text = conItem["name"];
				GameObject iop = null;
				// For gun items the note is built from tags and a per-second output of 1.05^level
				// × 15, e.g. level 10 gives about 24.43.
				if(C_Id.Length > 0){
					iop = m_rm.makeObjectByLid(C_Id);
				}
				if (iop && iop.GetComponent<GunScript>()) {
					string prop = string.Empty;
					GunScript vgs = iop.GetComponent<GunScript> ();
					if(vgs.m_type == 0){
						prop += "[" + GDataClassScript.Instance.getStr("标准") + "]";
					}
					if(vgs.m_type == 1){
						prop += "[" + GDataClassScript.Instance.getStr("散弹") + "]";
					}
					if(vgs.m_type == 2){
						prop += "[" + GDataClassScript.Instance.getStr("投射") + "]";
					}
					if(vgs.m_type == 3){
						prop += "[" + GDataClassScript.Instance.getStr("光线") + "]";
					}
					if(vgs.m_type == 4){
						prop += "[" + GDataClassScript.Instance.getStr("螺旋") + "]";
					}
					if(vgs.m_type == 5){
						prop += "[" + GDataClassScript.Instance.getStr("波浪") + "]";
					}
					if(vgs.m_type == 6){
						prop += "[" + GDataClassScript.Instance.getStr("宽幅") + "]";
					}
					if(vgs.m_type == 7){
						prop += "[" + GDataClassScript.Instance.getStr("标准") + "]";
					}
					if(vgs.m_type == 8){
						prop += "[" + GDataClassScript.Instance.getStr("环形") + "]";
					}
					
					if(vgs.m_bounce != 0){
						prop += "[" + GDataClassScript.Instance.getStr("反弹") + "]";
					}
					if(vgs.m_followTarget){
						prop += "[" + GDataClassScript.Instance.getStr("跟踪目标") + "]";
					}
					
					prop += GDataClassScript.Instance.getStr("\r\n每秒输出") + ": " ;
					prop += (Mathf.Pow (1.05f, vgs.m_level) * 10 * 1.5f).ToString ();
					RewardCommonScript rcs = iop.GetComponent<RewardCommonScript> (); 
					if(rcs && rcs.m_note != null && rcs.m_note.Length > 0){
						prop += GDataClassScript.Instance.getStr(rcs.m_note);
					}else{
						prop += GDataClassScript.Instance.getStr(conItem["note"]);
					}
					sbs.m_note.text = prop;
				}else{
					sbs.m_note.text = conItem["note"];
				}

				//--判断物品是否购买
				if(conItem ["type"]!="m" &&  GDataClassScript.Instance.getItemCount(m_list[i]["itemid"]) > 0){
					sbs.m_buyedImage.SetActive(true);
				}else if (conItem ["currency"] == "coins") {
					sbs.m_priceTextAndImage.SetActive(true);
					sbs.m_textInPriceTextAndImage.text = conItem ["price"];
				}else if (conItem ["currency"] == "gems") {
					sbs.m_priceTextAndImage.SetActive(true);
					sbs.m_textInPriceTextAndImage.text = conItem ["price"];
					sbs.m_iconInPriceTextAndImage.sprite = m_gemsIcon;
				}else if (conItem ["currency"] == "ad") {
					sbs.m_priceImage.SetActive(true);
				}else{
					sbs.m_priceText.SetActive(true);
					// Initialization is asynchronous, so on a first call the controller is still
					// null here and the stored price is shown until a later Relist.
					if (m_StoreController == null) {
						InitializePurchasing();
					}
					if (m_StoreController != null && m_StoreController.products.WithID(C_Id) != null) {
						
						sbs.m_textInPriceText.text = m_StoreController.products.WithID(C_Id).metadata.isoCurrencyCode + " " + m_StoreController.products.WithID(C_Id).metadata.localizedPrice.ToString();
					}
					else {
						sbs.m_textInPriceText.text = conItem ["price"];
					}
					
				}
			}
			
			// The explicit image path overrides both resource icons; ButtonInfoScript must be on
			// the prefab, since bis is used here unchecked.
			Image ri = bis.m_image.GetComponent<Image>();
			ri.sprite = m_rm.getIconInResUseInfo(C_Id);
			if(ri.sprite == null){
				ri.sprite = m_rm.getIconInRes(C_Id);
			}
			if (conItem ["image"] != null && conItem ["image"].Length > 0) {
				ri.sprite = Resources.Load<Sprite>(conItem ["image"]);
			}
			
			// This index ties the button to its m_list entry for onButtonClick and relistSelect.
			bis.m_buttonIndex = i;
			
			x += vw + xdist;
			// Wraps to a new row when another button would pass the width; with 606 that is after
			// two landscape buttons, each row stepping down h + xdist = 199.5.
			if (x + vw + xdist > transform.sizeDelta.x) {
				x = xdist + xs;
				y -= h + xdist;
			}
			
			
			button.AddComponent<TableViewCellClickScript>().m_msgReceiver = gameObject;
		}
		// An odd count leaves a half-filled row that hasn't stepped y down. Example: three
		// landscape items end at y = -204, become -403.5, and give a content height of 405.
		if (m_list.Count % 2 != 0) {
			y -= h + xdist;
		}
		transform.sizeDelta = new Vector2 (transform.sizeDelta.x, (y - xdist) * -1);
		
		// The toolbar is redrawn before relistSelect so its item counts are current when owned
		// badges are set.
		if( m_toolbar == null){
			GameObject to = GameObject.Find ("UIItemMenu");
			if (to) {
				m_toolbar = to.GetComponent<UIToolBarScript>();
			}
		}
		if (m_toolbar) {
			m_toolbar.Relist(false);
		}
		relistSelect ();
	}
}
