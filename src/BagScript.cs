/*
 * Drives an inventory grid in Unity UI that works in one of two modes: with m_sceneBag set it
 * shows and edits the shared GDataClassScript.Instance.m_sceneItemList, otherwise it keeps its own
 * m_list, which save and load persist as JSON in PlayerPrefs under m_storeLid. Relist rebuilds
 * everything on screen: the player stat labels, the nine equipment slot buttons numbered 10000 to
 * 10008, the m_bagSize grid cells and, for the selected entry, the detail panel drawn by
 * showItemInfo. Pressing a cell calls onButtonDown, which stores its index in m_curItem;
 * onUseItem, onPut, onRemoveItem and onMoveItemTo then act on that index, so a press must come
 * before any of them. m_other links a peer bag so that items can move between the two and only one
 * of them shows a selection. Update turns a held press into a dragged copy of the button after ten
 * frames.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using UnityEngine.UI;

public class BagScript : MonoBehaviour
{
    /// <summary>
    /// Parent of the grid cell buttons. Relist destroys every descendant except this object on each
    /// pass, so nothing else should live under it.
    /// </summary>
    public GameObject m_content;
    /// <summary>
    /// Category filter last passed to Relist; an empty string lists every entry, and the action
    /// methods pass it back to Relist to keep the same filter.
    /// </summary>
    public string m_category = string.Empty;
    /// <summary>
    /// Number of grid cells Relist lays out; entries past this count are not shown, and the value
    /// also sets the vertical margin through m_bagSize / count rows.
    /// </summary>
    public int m_bagSize = 12;
    /// <summary>
    /// Relist sizes each cell as the content width minus 6, divided by m_rowCount + 1.
    /// </summary>
    public int m_rowCount = 6;
    /// <summary>
    /// True: the bag works on the shared scene list and saves through saveToLoc. False: it works on
    /// m_list and saves to PlayerPrefs under m_storeLid.
    /// </summary>
    public bool m_sceneBag = true;
    /// <summary>
    /// Resource manager that makes item objects and icons; Relist looks it up on the object named
    /// MapEditor when it is unset.
    /// </summary>
    public ResManagerScript m_rm;

    /// <summary>
    /// Found lazily by the object name UIItemMenu, both in onPut and at the end of Relist.
    /// </summary>
    public UIToolBarScript m_toolbar;

    /// <summary>
    /// PlayerPrefs key under which save writes m_list and load reads it back; used only when
    /// m_sceneBag is false.
    /// </summary>
    public string m_storeLid;

    /// <summary>
    /// Selected entry. Values from 0 up index the active list, 10000 to 10008 mean an equipment
    /// slot, and -1 means no selection, which is the index empty cells carry and the floor
    /// onMoveItemTo clamps to.
    /// </summary>
    public int m_curItem;
    /// <summary>
    /// Button being pressed, used as the template for the drag icon; while it is null, Update does
    /// nothing.
    /// </summary>
    public GameObject m_curObj;
    /// <summary>
    /// Drag copy of m_curObj. It is parented beside the bag rather than under m_content, so Relist
    /// does not destroy it.
    /// </summary>
    public GameObject m_curIcon;

    public Vector2 m_lastMousePos;

    /// <summary>
    /// Peer bag. When this is the scene bag, onMoveItemTo adds to m_other.m_list; onButtonDown
    /// clears the peer's selection; onRemoveItem saves only when a peer is set.
    /// </summary>
    public BagScript m_other;

    /// <summary>
    /// Action button label that onButtonDown switches between Equip/Use for list entries and Remove
    /// for equipment slots.
    /// </summary>
    public Text m_bottonText;

    /// <summary>
    /// Entries as string dictionaries with the keys itemid, type, sceneLid, durability, count,
    /// itemcategory and itemtype; load also adds saved. Counts and durability are parsed from these
    /// strings by Relist and save.
    /// </summary>
    List<Dictionary<string, string>> m_list;
    /// <summary>
    /// Item objects that Relist made for the current listing, including ones hidden by the filter;
    /// the next Relist destroys them all.
    /// </summary>
    List<GameObject> m_objList;

    /// <summary>
    /// Text that shows the coin cost of onButtonUpgrade, level cubed times 10.
    /// </summary>
    public Text m_upgrageButton;

    /// <summary>
    /// m_mouseMoving is set by a button press and cleared on release; m_mouseTimer counts the
    /// frames held since the press.
    /// </summary>
    bool m_mouseMoving;
    int m_mouseTimer;

    /// <summary>
    /// Set once any touch is seen, so that a touch count of zero is taken as a release; nothing in
    /// this class clears it.
    /// </summary>
    bool m_touchMode;

    /// <summary>
    /// m_objList must exist before the first Relist, because Relist returns at once while it is
    /// null. If load ran earlier, m_list already holds entries and is kept rather than replaced.
    /// </summary>
    void Start()
    {
        m_objList = new List<GameObject>();
        Relist(string.Empty);
        m_lastMousePos = new Vector2();
        if (m_list == null)
        {
            m_list = new List<Dictionary<string, string>>();
        }
    }

    /// <summary>
    /// Runs once per frame to move a drag icon, and only after a press has set m_curObj.
    /// </summary>
    void Update()
    {


        if (m_curObj == null)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            m_touchMode = true;
        }
        // Release is a mouse-up, or, once touch has been seen, no touches left. Both end the drag,
        // destroy the icon and reset the frame counter, so the next press starts counting from
        // zero.
        if ((Input.GetMouseButtonUp(0) == true) || (m_touchMode == true && Input.touchCount <= 0))
        {
            if (m_curIcon)
            {
                UnityEngine.Object.Destroy(m_curIcon);
            }
            m_curObj = null;
            m_curIcon = null;
            m_mouseMoving = false;
            m_mouseTimer = 0;
        }
        if (m_mouseMoving == false)
        {
            return;
        }
        // The icon appears only after the press has lasted ten frames, so a short tap selects
        // without spawning a copy.
        m_mouseTimer++;
        if (m_mouseTimer < 10)
        {
            return;
        }

        Vector2 mousePos = new Vector2();
        mousePos = (Vector2)Input.mousePosition;

        // A moving touch overrides the mouse position; when several touches move, the last one in
        // Input.touches wins.
        if (Input.touchCount > 0)
        {
            foreach (Touch t in Input.touches)
            {
                if (t.phase == TouchPhase.Moved)
                {
                    mousePos = t.position;
                }
            }
        }
        // The icon is cloned only once per drag and is placed under the bag's parent, so the grid
        // rebuilds in Relist leave it alone.
        if (m_curIcon == null)
        {
            m_curIcon = Object.Instantiate(m_curObj);
            m_curIcon.transform.parent = this.gameObject.transform.parent.transform;
        }

        // The screen position in pixels is written straight into the RectTransform world position.
        m_curIcon.GetComponent<RectTransform>().position = (Vector3)mousePos;
    }

    /// <summary>
    /// Hands the selected entry's sceneLid to the toolbar through tryAdd and refreshes it. It
    /// returns quietly when m_curItem is outside the active list, which includes equipment slot
    /// indices and -1.
    /// </summary>
    public void onPut()
    {
        if (m_sceneBag == true)
        {

            // The bounds check must use the same list the entry is read from: the shared scene
            // list for the scene bag, m_list otherwise.
            if (m_curItem < 0 || m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count)
            {
                return;
            }
        }
        else
        {
            if (m_curItem < 0 || m_curItem >= m_list.Count)
            {
                return;
            }
        }

        Dictionary<string, string> info = null;
        if (m_sceneBag == true)
        {
            info = GDataClassScript.Instance.m_sceneItemList[m_curItem];
        }
        else
        {
            info = m_list[m_curItem];
        }

        string itemid;
        info.TryGetValue("itemid", out itemid);

        string itemcategory;
        info.TryGetValue("itemcategory", out itemcategory);

        string itemtype;
        info.TryGetValue("itemtype", out itemtype);

        string type;
        info.TryGetValue("type", out type);

        if (m_toolbar == null)
        {
            GameObject uiObj = GameObject.Find("UIItemMenu");
            if (uiObj)
            {
                m_toolbar = uiObj.GetComponent<UIToolBarScript>();
            }
        }
        if (m_toolbar)
        {
            m_toolbar.tryAdd(info["sceneLid"].ToString());
            m_toolbar.Relist(false);
        }
    }

    /// <summary>
    /// Passes a null category, so onUseItem applies its category check to nothing and any kind of
    /// entry can be used.
    /// </summary>
    public void onUse()
    {

        onUseItem(null);
    }

    /// <summary>
    /// Rebuilds with the stored category, for example when the page becomes visible again.
    /// </summary>
    public void onPageShow()
    {
        Relist(m_category);

    }

    /// <summary>
    /// Has two paths. An index of 10000 or more unequips that slot back into the bag. A smaller
    /// index uses the list entry by its itemcategory: equip swaps it onto the player, food is
    /// consumed, drawing places an object. A non-null c_category makes the second path return
    /// unless it matches the entry's category.
    /// </summary>
    public void onUseItem(string c_category = null)
    {


        {
            // Here info is the player's PlayerScript and info2 an item entry. The player object is
            // looked up by the name Player.
            GameObject playerObj = GameObject.Find("Player");
            PlayerScript info = playerObj.GetComponent<PlayerScript>();
            Dictionary<string, string> info2 = null;

            // Slot codes map to player fields in the same order Relist uses: 10000 m_itemH, 10001
            // m_itemB, 10002 m_itemF, 10003 m_itemHa, 10004 m_itemHb, 10005 m_itemShield, 10006
            // m_itemSword, 10007 m_itemGun, 10008 m_itemLeftGun.
            if (this.m_curItem >= 10000)
            {
                if (this.m_curItem == 10000)
                {
                    // The slot field holds a sceneLid, which is turned back into its item entry
                    // here. With 12 or more entries in the bag the method returns before the slot
                    // is cleared, so the item stays equipped.
                    info2 = GDataClassScript.Instance.getItemInfoBySceneLid(playerObj.GetComponent<PlayerScript>().m_itemH, false);
                    if (GDataClassScript.Instance.m_sceneItemList.Count >= 12)
                    {
                        GDataClassScript.Instance.showNote("Your bag is full");

                        return;
                    }
                    // The entry moves from m_itemList, the list equipping moves entries into, back
                    // to the bag list.
                    if (info2 != null)
                    {
                        GDataClassScript.Instance.m_sceneItemList.Add(info2);
                        GDataClassScript.Instance.m_itemList.Remove(info2);
                    }
                    info.m_itemH = string.Empty;
                }
                if (this.m_curItem == 10001)
                {
                    info2 = GDataClassScript.Instance.getItemInfoBySceneLid(playerObj.GetComponent<PlayerScript>().m_itemB, false);
                    if (GDataClassScript.Instance.m_sceneItemList.Count >= 12)
                    {
                        GDataClassScript.Instance.showNote("Your bag is full");

                        return;
                    }
                    if (info2 != null)
                    {
                        GDataClassScript.Instance.m_sceneItemList.Add(info2);
                        GDataClassScript.Instance.m_itemList.Remove(info2);
                    }
                    info.m_itemB = string.Empty;
                }
                if (this.m_curItem == 10002)
                {
                    info2 = GDataClassScript.Instance.getItemInfoBySceneLid(playerObj.GetComponent<PlayerScript>().m_itemF, false);
                    if (GDataClassScript.Instance.m_sceneItemList.Count >= 12)
                    {
                        GDataClassScript.Instance.showNote("Your bag is full");

                        return;
                    }
                    if (info2 != null)
                    {
                        GDataClassScript.Instance.m_sceneItemList.Add(info2);
                        GDataClassScript.Instance.m_itemList.Remove(info2);
                    }
                    info.m_itemF = string.Empty;
                }
                if (this.m_curItem == 10003)
                {
                    info2 = GDataClassScript.Instance.getItemInfoBySceneLid(playerObj.GetComponent<PlayerScript>().m_itemHa, false);
                    if (GDataClassScript.Instance.m_sceneItemList.Count >= 12)
                    {
                        GDataClassScript.Instance.showNote("Your bag is full");

                        return;
                    }
                    if (info2 != null)
                    {
                        GDataClassScript.Instance.m_sceneItemList.Add(info2);
                        GDataClassScript.Instance.m_itemList.Remove(info2);
                    }
                    info.m_itemHa = string.Empty;
                }
                if (this.m_curItem == 10004)
                {
                    info2 = GDataClassScript.Instance.getItemInfoBySceneLid(playerObj.GetComponent<PlayerScript>().m_itemHb, false);
                    if (GDataClassScript.Instance.m_sceneItemList.Count >= 12)
                    {
                        GDataClassScript.Instance.showNote("Your bag is full");

                        return;
                    }
                    if (info2 != null)
                    {
                        GDataClassScript.Instance.m_sceneItemList.Add(info2);
                        GDataClassScript.Instance.m_itemList.Remove(info2);
                    }
                    info.m_itemHb = string.Empty;
                }
                if (this.m_curItem == 10005)
                {

                    info2 = GDataClassScript.Instance.getItemInfoBySceneLid(playerObj.GetComponent<PlayerScript>().m_itemShield, false);
                    if (GDataClassScript.Instance.m_sceneItemList.Count >= 12)
                    {
                        GDataClassScript.Instance.showNote("Your bag is full");

                        return;
                    }
                    if (info2 != null)
                    {
                        GDataClassScript.Instance.m_sceneItemList.Add(info2);
                        GDataClassScript.Instance.m_itemList.Remove(info2);
                    }
                    info.m_itemShield = string.Empty;
                }
                if (this.m_curItem == 10006)
                {
                    info2 = GDataClassScript.Instance.getItemInfoBySceneLid(playerObj.GetComponent<PlayerScript>().m_itemSword, false);
                    if (GDataClassScript.Instance.m_sceneItemList.Count >= 12)
                    {
                        GDataClassScript.Instance.showNote("Your bag is full");

                        return;
                    }
                    if (info2 != null)
                    {
                        GDataClassScript.Instance.m_sceneItemList.Add(info2);
                        GDataClassScript.Instance.m_itemList.Remove(info2);
                    }
                    info.m_itemSword = string.Empty;

                    // Unequipping the sword also destroys the spawned sword object. If a default
                    // sword exists, it is reactivated and becomes m_sword, and its
                    // RewardCommonScript is cached again.
                    if (info.m_sword)
                    {
                        UnityEngine.Object.Destroy(info.m_sword);
                        info.m_sword = null;
                        info.m_itemSwordInfo = null;

                    }

                    if (info.m_defSword)
                    {
                        info.m_sword = info.m_defSword;
                        info.m_defSword.SetActive(true);
                        info.m_itemSwordInfo = info.m_sword.GetComponent<RewardCommonScript>();

                    }

                }
                if (this.m_curItem == 10007)
                {
                    info2 = GDataClassScript.Instance.getItemInfoBySceneLid(playerObj.GetComponent<PlayerScript>().m_itemGun, false);
                    if (GDataClassScript.Instance.m_sceneItemList.Count >= 12)
                    {
                        GDataClassScript.Instance.showNote("Your bag is full");

                        return;
                    }
                    if (info2 != null)
                    {
                        GDataClassScript.Instance.m_sceneItemList.Add(info2);
                        GDataClassScript.Instance.m_itemList.Remove(info2);
                    }
                    info.m_itemGun = string.Empty;

                    // The gun slot follows the sword pattern: the spawned gun is destroyed and the
                    // default gun, if any, is reactivated. No info component is cached for it.
                    if (info.m_gun)
                    {
                        UnityEngine.Object.Destroy(info.m_gun);
                        info.m_gun = null;
                    }

                    if (info.m_defGun)
                    {
                        info.m_gun = info.m_defGun;
                        info.m_defGun.SetActive(true);
                    }
                }
                if (this.m_curItem == 10008)
                {
                    info2 = GDataClassScript.Instance.getItemInfoBySceneLid(playerObj.GetComponent<PlayerScript>().m_itemLeftGun, false);
                    if (GDataClassScript.Instance.m_sceneItemList.Count >= 12)
                    {
                        GDataClassScript.Instance.showNote("Your bag is full");

                        return;
                    }
                    if (info2 != null)
                    {
                        GDataClassScript.Instance.m_sceneItemList.Add(info2);
                        GDataClassScript.Instance.m_itemList.Remove(info2);
                    }
                    info.m_itemLeftGun = string.Empty;

                    // The second gun has no default, so its object is only destroyed and the
                    // reference cleared.
                    if (info.m_leftGun)
                    {
                        UnityEngine.Object.Destroy(info.m_leftGun);
                        info.m_leftGun = null;
                    }
                }
                // These steps run for every code of 10000 or more, even one that matches no slot
                // branch. They refresh the player's image and attributes, rebuild the list, and
                // schedule updatePlayerInfo twice by name.
                info.updateImage();
                info.configAttribute(false);
                this.Relist(this.m_category);
                Invoke("updatePlayerInfo", 0.5f);
                Invoke("updatePlayerInfo", 1.9f);

                return;
            }

            // Below 10000 the index must lie inside the active list; -1 and out-of-range values
            // return without effect.
            if (m_sceneBag == true)
            {

                if (m_curItem < 0 || m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count)
                {
                    return;
                }
            }
            else
            {
                if (m_curItem < 0 || m_curItem >= m_list.Count)
                {
                    return;
                }
            }

            if (m_sceneBag == true)
            {
                info2 = GDataClassScript.Instance.m_sceneItemList[m_curItem];
            }
            else
            {
                info2 = m_list[m_curItem];
            }

            string itemid;
            info2.TryGetValue("itemid", out itemid);

            string itemcategory;
            info2.TryGetValue("itemcategory", out itemcategory);

            string itemtype;
            info2.TryGetValue("itemtype", out itemtype);

            string type;
            info2.TryGetValue("type", out type);

            if (c_category != null)
            {
                if (c_category != itemcategory)
                {
                    return;
                }
            }
            // MapEditor is looked up by name, and the equip, food and drawing branches run only
            // when its AutoMapShowScript is present.
            AutoMapShowScript mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
            // Equipping moves the entry out of the bag before setupItem runs, and setupItem
            // returns the sceneLid of the item it displaced. That item returns to the bag, so the
            // freed place takes it: 12 entries become 11, then 12 again, with no full check
            // needed.
            if (itemcategory == "equip")
            {
                if (mapInfo)
                {
                    PlayerScript info3 = mapInfo.m_player.GetComponent<PlayerScript>();
                    // Nothing happens when the entry is already equipped.
                    if (!info3.isEquip(info2["sceneLid"].ToString()))
                    {
                        GDataClassScript.Instance.m_itemList.Add(info2);
                        GDataClassScript.Instance.m_sceneItemList.Remove(info2);
                        string oldItme = info3.setupItem(null, info2["sceneLid"].ToString());
                        Dictionary<string, string> itemInfo = GDataClassScript.Instance.getItemInfoBySceneLid(oldItme, false);
                        if (itemInfo != null)
                        {
                            GDataClassScript.Instance.m_sceneItemList.Add(itemInfo);
                            GDataClassScript.Instance.m_itemList.Remove(itemInfo);
                        }
                        this.Relist(this.m_category);

                        Invoke("updatePlayerInfo", 0.5f);
                        Invoke("updatePlayerInfo", 1.9f);
                    }
                }
            }



            // A food item is applied by making its object and passing that object's
            // RewardCommonScript to useItme, then updateInfo. Only entries whose type is "m" lose
            // one unit through removeItem; other food entries stay in the list.
            if (itemcategory == "food")
            {
                if (mapInfo)
                {
                    GameObject obj = m_rm.makeObjectByLid(itemid);
                    if (obj)
                    {
                        RewardCommonScript r = obj.GetComponent<RewardCommonScript>();

                        info.useItme(r);
                        info.updateInfo();

                        if (type == "m")
                        {
                            GDataClassScript.Instance.removeItem(itemid, 1, m_sceneBag);

                        }
                        this.Relist(this.m_category);
                    }
                }
            }

            // A drawing places a new scene object at the player's position through
            // putObjectToScene, by item id. The entry is not removed from the list.
            if (itemcategory == "drawing")
            {
                if (mapInfo)
                {
                    GameObject obj = m_rm.makeObjectByLid(itemid);
                    if (obj)
                    {

                        mapInfo.putObjectToScene(itemid, mapInfo.m_player.transform.position);

                        this.Relist(this.m_category);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deletes the selected entry. In the scene bag this removes one unit through removeItem by
    /// item id; in a store bag the whole dictionary is dropped whatever its count. Items the player
    /// has equipped are refused with a note.
    /// </summary>
    public void onRemoveItem()
    {

        if (m_sceneBag == true)
        {

            if (m_curItem < 0 || m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count)
            {
                return;
            }
        }
        else
        {
            if (m_curItem < 0 || m_curItem >= m_list.Count)
            {
                return;
            }
        }

        Dictionary<string, string> info = null;
        if (m_sceneBag == true)
        {
            info = GDataClassScript.Instance.m_sceneItemList[m_curItem];
        }
        else
        {
            info = m_list[m_curItem];
        }

        string itemid;
        info.TryGetValue("itemid", out itemid);

        string itemcategory;
        info.TryGetValue("itemcategory", out itemcategory);

        string itemtype;
        info.TryGetValue("itemtype", out itemtype);

        string type;
        info.TryGetValue("type", out type);


        GameObject playerObj = GameObject.Find("Player");
        // The equip check passes itemid. The player is looked up by name, and the check is skipped
        // when no Player object exists.
        if (playerObj && playerObj.GetComponent<PlayerScript>().isEquip(itemid) == true)
        {
            GDataClassScript.Instance.showNote("不能操作装备中的物品");
            return;
        }


        if (m_sceneBag == true)
        {
            GDataClassScript.Instance.removeItem(itemid, 1, m_sceneBag);
        }
        else
        {
            m_list.Remove(info);
        }

        // A store bag is written back only when it has a peer linked.
        if (m_other != null)
        {
            save();
        }

        Relist(m_category);
    }

    /// <summary>
    /// Moves the selected entry to the other side: from the scene bag into m_other.m_list, or from
    /// this store into the shared scene list. Destination capacity is checked first, and equipped
    /// items may not leave the scene bag. Both bags are rebuilt at the end.
    /// </summary>
    public void onMoveItemTo(BagScript c_other)
    {



        if (m_sceneBag == true)
        {

            if (m_curItem < 0 || m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count)
            {
                return;
            }
        }
        else
        {
            if (m_curItem < 0 || m_curItem >= m_list.Count)
            {
                return;
            }
        }

        Dictionary<string, string> info = null;
        if (m_sceneBag == true)
        {
            info = GDataClassScript.Instance.m_sceneItemList[m_curItem];
        }
        else
        {
            info = m_list[m_curItem];
        }

        string itemid;
        info.TryGetValue("itemid", out itemid);

        string itemcategory;
        info.TryGetValue("itemcategory", out itemcategory);

        string itemtype;
        info.TryGetValue("itemtype", out itemtype);

        string type;
        info.TryGetValue("type", out type);
        if (m_sceneBag == true)
        {

            if (m_curItem < 0 || m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count)
            {
                return;
            }
            GameObject playerObj = GameObject.Find("Player");
            if (playerObj && playerObj.GetComponent<PlayerScript>().isEquip(itemid) == true)
            {
                GDataClassScript.Instance.showNote("不能操作装备中的物品");
                return;
            }

            // isCanAddItem returns non-null when there is no room for one unit against a capacity
            // of 12. Going to the store, the check runs against m_other.m_list with the flag
            // false; going to the bag, it runs against the scene list with the flag true and no
            // list.
            if (GDataClassScript.Instance.isCanAddItem(itemid, 12, null, null, null, 1, false, m_other.m_list) != null)
            {
                GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("储物箱已满"));
                return;
            }
        }
        else
        {
            if (GDataClassScript.Instance.isCanAddItem(itemid, 12, null, null, null, 1, true, null) != null)
            {
                GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("Your bag is full"));
                return;
            }
        }

        // Entries of type "m" move one unit at a time, added on one side with addItem and removed
        // from the other by item id. Any other entry moves as the same dictionary object, whole.
        if (m_sceneBag == true)
        {
            if (info["type"].ToString() == "m")
            {
                GDataClassScript.Instance.addItem(itemid, null, null, null, 1, false, m_other.m_list);
                GDataClassScript.Instance.removeItem(itemid, 1, true);
            }
            else
            {
                m_other.m_list.Add(info);
                GDataClassScript.Instance.m_sceneItemList.Remove(info);
            }
        }
        else
        {
            if (info["type"].ToString() == "m")
            {
                GDataClassScript.Instance.addItem(itemid, null, null, null, 1, true);
                GDataClassScript.Instance.removeItem(itemid, 1, false, m_list);
            }
            else
            {
                GDataClassScript.Instance.m_sceneItemList.Add(info);
                m_list.Remove(info);
            }
        }

        // For the scene bag, save only calls saveToLoc; for a store it writes m_list to
        // PlayerPrefs.
        save();

        // Keeps the selection in range after the list shrank. For example, with 3 entries and
        // entry 2 selected, moving it leaves 2 entries, so the index steps back to 1. With one
        // entry selected at 0, the index becomes -1.
        if (m_sceneBag == true)
        {
            if (m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count)
            {
                m_curItem--;
            }
            if (m_curItem < -1)
            {
                m_curItem = -1;
            }
        }
        else
        {
            if (m_curItem >= m_list.Count)
            {
                m_curItem--;
            }
            if (m_curItem < -1)
            {
                m_curItem = -1;
            }

        }


        // The peer is rebuilt with this bag's category, not its own.
        Relist(m_category);
        c_other.Relist(m_category);
    }

    /// <summary>
    /// The scene bag delegates to the shared save. A store writes m_list as a JSON array of objects
    /// with the keys lid, durability, count, sceneLid, type, itemcategory and itemtype.
    /// </summary>
    public void save()
    {
        if (m_sceneBag == true)
        {
            GDataClassScript.Instance.saveToLoc(null);
        }
        else
        {


            List<Dictionary<string, string>> itemList = m_list;
            JsonData jd = new JsonData();
            foreach (Dictionary<string, string> info in itemList)
            {
                JsonData jd2 = new JsonData();
                // The itemid key is stored as lid, and load maps it back to itemid.
                jd2["lid"] = (string)info["itemid"];
                // Durability and count are parsed as integers and stored as JSON numbers; load
                // reads them back as strings through ToString. A value that is not a whole number
                // makes int.Parse throw.
                jd2["durability"] = (long)int.Parse(info["durability"]);
                jd2["count"] = (long)int.Parse(info["count"]);
                jd2["sceneLid"] = (string)info["sceneLid"];
                jd2["type"] = (string)info["type"];
                jd2["itemcategory"] = (string)info["itemcategory"];
                jd2["itemtype"] = (string)info["itemtype"];

                jd.Add(jd2);
            }

            UnityEngine.Debug.Log("save :" + m_storeLid + " " + jd.ToJson());
            PlayerPrefs.SetString(m_storeLid, jd.ToJson());
            PlayerPrefs.Save();

        }
    }

    /// <summary>
    /// Refills m_list from PlayerPrefs for a store bag; for the scene bag it does nothing. Call it
    /// before Relist, or Relist shows an empty store.
    /// </summary>
    public void load()
    {
        if (m_sceneBag == true)
        {
        }
        else
        {
            if (m_list == null)
            {
                m_list = new List<Dictionary<string, string>>();
            }

            // PlayerPrefs.GetString returns an empty string for a missing key, and then m_list is
            // left as it was rather than cleared.
            string str = PlayerPrefs.GetString(m_storeLid);
            UnityEngine.Debug.Log("load bag data :" + str);
            if (str != null && str.Length > 0)
            {
                JsonData jd = JsonMapper.ToObject(str);
                if (jd != null)
                {
                    // Clearing happens only after parsing, so the stored array replaces the list
                    // entirely instead of adding to it.
                    m_list.Clear();

                    for (int i = 0; i < jd.Count; i++)
                    {
                        JsonData jd2 = jd[i];
                        // Array elements without a lid key, or with a null lid, are skipped; type,
                        // sceneLid, durability and count are then read without checks.
                        if (jd2.Contains("lid") == true)
                        {
                            if (jd2["lid"] != null)
                            {
                                Dictionary<string, string> info3 = new Dictionary<string, string>();
                                info3.Add("itemid", jd2["lid"].ToString());
                                info3.Add("type", jd2["type"].ToString());
                                info3.Add("sceneLid", jd2["sceneLid"].ToString());
                                info3.Add("durability", jd2["durability"].ToString());
                                info3.Add("count", jd2["count"].ToString());
                                // Older saves without itemcategory load as equip, and a missing or
                                // null itemtype becomes an empty string.
                                if (jd2.Contains("itemcategory") == true)
                                {
                                    if (jd2["itemcategory"] != null)
                                    {
                                        info3.Add("itemcategory", jd2["itemcategory"].ToString());
                                    }
                                    else
                                    {
                                        info3.Add("itemcategory", "equip");
                                    }
                                }
                                else
                                {
                                    info3.Add("itemcategory", "equip");
                                }
                                if (jd2.Contains("itemtype") == true)
                                {
                                    if (jd2["itemtype"] != null)
                                    {
                                        info3.Add("itemtype", jd2["itemtype"].ToString());
                                    }
                                    else
                                    {
                                        info3.Add("itemtype", string.Empty);
                                    }

                                }
                                else
                                {
                                    info3.Add("itemtype", string.Empty);
                                }
                                // The saved marker is set to no on every loaded entry; save does
                                // not write this key back.
                                info3.Add("saved", "no");

                                if (m_list == null)
                                {
                                    m_list = new List<Dictionary<string, string>>();
                                }

                                m_list.Add(info3);


                            }
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Buys a level with coins. The cost is level cubed times 10, the same figure Relist shows as
    /// the experience target, so level 3 costs 27 * 10 = 270 coins. Experience is set to exactly
    /// that threshold, not added to, and testLevelUp then applies the level change.
    /// </summary>
    public void onButtonUpgrade()
    {

        UnityEngine.Debug.Log("onButtonUpgrade");



        PlayerScript info = PlayerScript.getPlayerInfo();
        if (info)
        {
            // With too few coins the method shows a note and returns, and nothing is deducted.
            if (GDataClassScript.Instance.m_coinsCount < info.m_level * info.m_level * info.m_level * 10)
            {
                GDataClassScript.Instance.showNote("金币不够");
                return;
            }
            GDataClassScript.Instance.m_coinsCount -= info.m_level * info.m_level * info.m_level * 10;
            info.m_exp = info.m_level * info.m_level * info.m_level * 10;
            info.testLevelUp();
            Relist(m_category);
        }
    }

    public void onButtonClick(GameObject c_obj)
    {
        UnityEngine.Debug.Log("onButtonClick");
    }

    /// <summary>
    /// Ends a press like Update's release branch does, except that m_mouseTimer is left for
    /// Update's release branch to reset.
    /// </summary>
    public void onButtonUp(GameObject c_obj)
    {
        UnityEngine.Debug.Log("onButtonUp");
        if (m_curIcon)
        {
            UnityEngine.Object.Destroy(m_curIcon);
        }
        m_curObj = null;
        m_curIcon = null;
        m_mouseMoving = false;
    }

    /// <summary>
    /// Selects the pressed cell by its ButtonInfoScript index, clears the peer's selection,
    /// rebuilds this bag, and records the new button as m_curObj for dragging. m_mouseMoving is set
    /// even when the index is negative and the press is then ignored.
    /// </summary>
    public void onButtonDown(GameObject c_obj)
    {
        UnityEngine.Debug.Log("onButtonDown");

        GameObject obj = c_obj;


        m_mouseMoving = true;
        ButtonInfoScript btnInfo = obj.GetComponent<ButtonInfoScript>();
        if (btnInfo)
        {
            UnityEngine.Debug.Log("onButtonDown: " + (btnInfo.m_buttonIndex));

        }
        else
        {
            UnityEngine.Debug.Log("onButtonDown: "); ;

        }
        // Both modes ignore negative indices, which Relist gives to empty cells, so pressing an
        // empty cell leaves the previous selection unchanged.
        if (m_sceneBag == true)
        {

            if (btnInfo.m_buttonIndex < 0)
            {
                return;
            }
        }
        else
        {
            if (btnInfo.m_buttonIndex < 0)
            {
                return;
            }



        }
        m_curItem = btnInfo.m_buttonIndex;
        if (m_bottonText)
        {
            // List indices below 10000 get the Equip/Use label; equipment slots get Remove,
            // matching what onUseItem does for each.
            if (m_curItem < 10000)
            {
                m_bottonText.text = GDataClassScript.Instance.getStr("Equip/Use");
            }
            else
            {
                m_bottonText.text = GDataClassScript.Instance.getStr("Remove");
            }
        }

        // Only one bag at a time keeps a selection, because the peer is reset to -1 and redrawn.
        if (m_other)
        {
            m_other.m_curItem = -1;
            m_other.Relist(m_category);
        }



        Relist(m_category);

        // Relist has replaced the buttons, so the pressed one is found again by its index among
        // this object's children; when several match, the last one wins.
        ButtonInfoScript[] objList = gameObject.GetComponentsInChildren<ButtonInfoScript>();
        foreach (ButtonInfoScript info in objList)
        {
            if (info.m_buttonIndex == m_curItem)
            {
                m_curObj = info.gameObject;
            }
        }
    }

    /// <summary>
    /// Called only through Invoke by its name from onUseItem, so renaming it breaks those delayed
    /// calls without any compile error.
    /// </summary>
    void updatePlayerInfo()
    {
    }



    /// <summary>
    /// Fills the detail panel, made of the objects named ShopNameLabel, ShopNoteLabel and ShopIcon,
    /// from the given item object. It clears the previous stat rows, and adds a row per non-zero
    /// stat only when the note label ended up empty.
    /// </summary>
    void showItemInfo(GameObject c_obj)
    {


        if (c_obj == null)
        {
            return;
        }

        ResManagerScript r = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();

        RewardCommonScript info = c_obj.GetComponent<RewardCommonScript>();
        // configAttribute runs first so that level, durability and the stat fields read below hold
        // current values.
        info.configAttribute();

        int isShowed = 0;
        GameObject obj = GameObject.Find("ShopNameLabel");
        if (obj)
        {
            if (info.m_category == "equip")
            {
                // Equipment names get a localized level prefix; durability is appended when it is
                // zero or more, except for guns.
                obj.GetComponent<Text>().text = "[" + GDataClassScript.Instance.getStr("Lv.") + " " + info.m_level + "]" + GDataClassScript.Instance.getStr(info.m_name);
            }
            else
            {
                obj.GetComponent<Text>().text = GDataClassScript.Instance.getStr(info.m_name);
            }
            if (info.m_durability >= 0 && info.m_type != "gun")
            {
                obj.GetComponent<Text>().text += " " + GDataClassScript.Instance.getStr("Durability") + ": " + info.m_durability;
            }
        }
        obj = GameObject.Find("ShopNoteLabel");
        if (obj)
        {
            string str = string.Empty;

            // Guns get a bracketed tag for each m_type from 0 to 8 and for bounce and target
            // following, each looked up through getStr. The damage-per-second line is 1.05 to the
            // power of the level, times 10 times 1.5; at level 10 that is about 1.629 * 15 ≈ 24.4.
            if (info.m_type == "gun")
            {
                GunScript info2 = c_obj.GetComponent<GunScript>();
                if (info2.m_type == 0)
                {
                    str += "[" + GDataClassScript.Instance.getStr("标准") + "]";
                }
                if (info2.m_type == 1)
                {
                    str += "[" + GDataClassScript.Instance.getStr("散弹") + "]";
                }
                if (info2.m_type == 2)
                {
                    str += "[" + GDataClassScript.Instance.getStr("投射") + "]";
                }
                if (info2.m_type == 3)
                {
                    str += "[" + GDataClassScript.Instance.getStr("光线") + "]";
                }
                if (info2.m_type == 4)
                {
                    str += "[" + GDataClassScript.Instance.getStr("螺旋") + "]";
                }
                if (info2.m_type == 5)
                {
                    str += "[" + GDataClassScript.Instance.getStr("波浪") + "]";
                }
                if (info2.m_type == 6)
                {
                    str += "[" + GDataClassScript.Instance.getStr("宽幅") + "]";
                }
                if (info2.m_type == 7)
                {
                    str += "[" + GDataClassScript.Instance.getStr("标准") + "]";
                }
                if (info2.m_type == 8)
                {
                    str += "[" + GDataClassScript.Instance.getStr("环形") + "]";
                }
                if (info2.m_bounce != 0)
                {
                    str += "[" + GDataClassScript.Instance.getStr("反弹") + "]";
                }
                if (info2.m_followTarget == true)
                {
                    str += "[" + GDataClassScript.Instance.getStr("跟踪目标") + "]";
                }
                str += GDataClassScript.Instance.getStr("\r\n每秒输出") + ": " + (Mathf.Pow(1.05f, info2.m_level) * 10 * 1.5f).ToString();

            }
            // The item's own note is used when present; otherwise the note column of the resource
            // table row for the item's m_index is used.
            if (info.m_note != null && info.m_note.Length > 0)
            {
                str += GDataClassScript.Instance.getStr(info.m_note);
            }
            else
            {
                str += GDataClassScript.Instance.getStr(r.getString(r.getIndexByLid(info.m_index), "note"));
            }

            obj.GetComponent<Text>().text = str;
        }

        // Any note text marks the panel as shown, which suppresses the stat rows below.
        if (obj.GetComponent<Text>().text.Length > 0)
        {
            isShowed = 1;
        }
        obj = GameObject.Find("ShopIcon");
        if (obj)
        {

            // The icon lookup tries getIconInResUseInfo, falls back to getIconInRes, and sets the
            // colour to opaque white.
            obj.GetComponent<ButtonInfoScript>().m_image.GetComponent<Image>().sprite = m_rm.getIconInResUseInfo(info.m_index);
            if (obj.GetComponent<ButtonInfoScript>().m_image.GetComponent<Image>().sprite == null)
            {
                obj.GetComponent<ButtonInfoScript>().m_image.GetComponent<Image>().sprite = m_rm.getIconInRes(info.m_index);
            }
            obj.GetComponent<ButtonInfoScript>().m_image.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }

        // The panel root is the parent of ShopIcon. Every descendant of the root is destroyed
        // except the root, the three named objects and ShopIcon's own children, which removes the
        // rows of the previous call.
        GameObject root = obj.transform.parent.gameObject;
        RectTransform[] objList = root.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform rObj in objList)
        {
            GameObject tObj = rObj.gameObject;

            if (tObj)
            {
                if (tObj.transform.parent.gameObject.name != "ShopIcon")
                {
                    if (tObj != root)
                    {
                        if (tObj.name != "ShopNameLabel")
                        {
                            if (tObj.name != "ShopNoteLabel")
                            {
                                if (tObj.name != "ShopIcon")
                                {
                                    UnityEngine.Object.Destroy(tObj);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Rows start at (176, -100), and each call to showItemInfoValue moves x right by the
        // length of its text; y stays the same.
        if (isShowed == 0)
        {
            float startx = 176f;
            float starty = -100f;

            showItemInfoValue(root, "HP", "ui/image/fireAtk", info.m_hp, ref startx, ref starty, false);
            showItemInfoValue(root, "HP", "ui/image/fireAtk", info.m_hpR, ref startx, ref starty, true);
            showItemInfoValue(root, "MP", "ui/image/fireAtk", info.m_mp, ref startx, ref starty, false);
            showItemInfoValue(root, "MP", "ui/image/fireAtk", info.m_mpR, ref startx, ref starty, true);
            showItemInfoValue(root, "ATK", "ui/image/fireAtk", info.m_atk, ref startx, ref starty, false);
            showItemInfoValue(root, "DEF", "ui/image/fireAtk", info.m_def, ref startx, ref starty, true);
            showItemInfoValue(root, "ATK", "ui/image/fireAtk", info.m_atkR, ref startx, ref starty, true);
            showItemInfoValue(root, "DEF", "ui/image/fireAtk", info.m_defR, ref startx, ref starty, true);

            showItemInfoValue(root, "FIRE ATK", "ui/image/fireAtk", info.m_fireAtt, ref startx, ref starty, false);
            showItemInfoValue(root, "FIRE DEF", "ui/image/fireAtk", info.m_fireDef, ref startx, ref starty, false);
            showItemInfoValue(root, "FIRE ATK", "ui/image/fireAtk", info.m_fireAttR, ref startx, ref starty, true);
            showItemInfoValue(root, "FIRE DEF", "ui/image/fireAtk", info.m_fireDefR, ref startx, ref starty, true);

            showItemInfoValue(root, "POISON ATK", "ui/image/fireAtk", info.m_poisonAtt, ref startx, ref starty, false);
            showItemInfoValue(root, "POISON DEF", "ui/image/fireAtk", info.m_poisonDef, ref startx, ref starty, false);
            showItemInfoValue(root, "POISON ATK", "ui/image/fireAtk", info.m_poisonAttR, ref startx, ref starty, true);
            showItemInfoValue(root, "POISON DEF", "ui/image/fireAtk", info.m_poisonDefR, ref startx, ref starty, true);

            showItemInfoValue(root, "FLASH ATK", "ui/image/fireAtk", info.m_flashAtt, ref startx, ref starty, false);
            showItemInfoValue(root, "FLASH DEF", "ui/image/fireAtk", info.m_flashDef, ref startx, ref starty, false);
            showItemInfoValue(root, "FLASH ATK", "ui/image/fireAtk", info.m_flashAttR, ref startx, ref starty, true);
            showItemInfoValue(root, "FLASH DEF", "ui/image/fireAtk", info.m_flashDefR, ref startx, ref starty, true);


            showItemInfoValue(root, "ICE ATK", "ui/image/fireAtk", info.m_iceAtt, ref startx, ref starty, false);
            showItemInfoValue(root, "ICE DEF", "ui/image/fireAtk", info.m_iceDef, ref startx, ref starty, false);
            showItemInfoValue(root, "ICE ATK", "ui/image/fireAtk", info.m_iceAttR, ref startx, ref starty, true);
            showItemInfoValue(root, "ICE DEF", "ui/image/fireAtk", info.m_iceDefR, ref startx, ref starty, true);
        }

    }

    /// <summary>
    /// Adds one stat row under c_root at the current position and advances c_startx past it. A
    /// value of zero adds nothing and leaves the position unchanged.
    /// </summary>
    void showItemInfoValue(GameObject c_root, string c_name, string c_iconPath, float c_value, ref float c_startx, ref float c_starty, bool c_pre = false)
    {
        if (c_value == 0)
        {
            return;
        }

        // The row prefab is loaded from Resources and instantiated on every call.
        GameObject childObj = (GameObject)Resources.Load("UIBagItemInfo");
        childObj = Object.Instantiate(childObj);

        string str = GDataClassScript.Instance.getStr(c_name);
        if (c_value >= 0)
        {
            str += "+";
        }
        else
        {
            str += "-";
        }

        // Percent rows scale by 100 with one decimal, so 0.05 becomes 5.0%. Other values print
        // with one decimal, so 12 becomes 12.0.
        if (c_pre == true)
        {
            str += (c_value * 100).ToString("f1") + "%";
        }
        else
        {
            str += (c_value).ToString("f1");
        }

        childObj.GetComponentInChildren<Text>().text = str;

        childObj.transform.parent = c_root.transform;

        childObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);



        RectTransform trans2 = childObj.GetComponent<RectTransform>();
        trans2.anchoredPosition = new Vector2(c_startx, c_starty);
        trans2.sizeDelta = new Vector2(200, 60);

        // The step is 30 units per character, so an 8-character row such as ATK+12.0 moves the
        // next row 240 units right.
        c_startx += str.Length * 30;


    }
    /// <summary>
    /// Rebuilds the whole view in a fixed order: old objects, stat labels, layout metrics,
    /// equipment slots, then grid cells, and finally a toolbar refresh. Every action method calls
    /// it after changing data, and the button objects are recreated each time, so any held
    /// reference to a cell button goes stale.
    /// </summary>
    public void Relist(string c_category)
    {
        // Until Start has created m_objList, this returns without drawing.
        if (m_objList == null)
        {
            return;
        }
        m_category = c_category;
        for (int i = 0; i < m_objList.Count; i++)
        {
            UnityEngine.Object.Destroy(m_objList[i]);
        }

        // GetComponentsInChildren includes m_content itself, which is skipped; everything below it
        // is destroyed at the end of the frame.
        RectTransform[] objList = m_content.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform rObj in objList)
        {
            GameObject tObj = rObj.gameObject;

            if (tObj)
            {
                if (tObj != m_content)
                {
                    UnityEngine.Object.Destroy(tObj);
                }
            }
        }


        GameObject playerObj = GameObject.Find("Player");
        PlayerScript mInfo = playerObj.GetComponent<PlayerScript>();

        // The stat labels are only written when both Player and PlayerImage exist. ATK, DEF and
        // the element labels are each skipped when their object is absent.
        if (playerObj && GameObject.Find("PlayerImage"))
        {
            GameObject.Find("LevelStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("Lv.") + " " + mInfo.m_level.ToString();
            if (m_upgrageButton)
            {
                m_upgrageButton.GetComponent<Text>().text = (mInfo.m_level * mInfo.m_level * mInfo.m_level * 10).ToString("f0");
            }

            // When m_curGame is sfGame, the experience label is not written.
            if (GDataClassScript.Instance.m_curGame != "sfGame")
            {
                GameObject.Find("ExpStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("Exp") + ": " + mInfo.m_exp.ToString("f0") + "/" + (mInfo.m_level * mInfo.m_level * mInfo.m_level * 10).ToString("f0");
            }
            GameObject.Find("HPStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("HP") + ": " + mInfo.m_hp.ToString("f0") + "/" + ((int)mInfo.m_hpMax).ToString("f0");

            if (GDataClassScript.Instance.m_curGame != "sfGame")
            {
                GameObject.Find("MPStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("MP") + ": " + mInfo.m_mp.ToString("f0") + "/" + ((int)mInfo.m_mpMax).ToString("f0");
            }
            else
            {
                GameObject.Find("MPStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("MP") + ": " + mInfo.m_mp.ToString("f0") + "/" + ((int)mInfo.m_mpMax).ToString("f0");
            }


            if (GameObject.Find("ATKStatus"))
            {
                GameObject.Find("ATKStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("ATK") + ": " + mInfo.m_atk.ToString("f1");
            }

            if (GameObject.Find("DEFStatus"))
            {
                // Defence is shown as a percentage, so 0.125 appears as 12.5%.
                GameObject.Find("DEFStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("DEF") + ": " + (mInfo.m_def * 100).ToString("f1") + "%";
            }
            if (GameObject.Find("IceATKStatus"))
            {
                GameObject.Find("IceATKStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("ICE ATK") + ": " + mInfo.m_iceAtt.ToString("f1");
            }

            if (GameObject.Find("IceDEFStatus"))
            {
                GameObject.Find("IceDEFStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("ICE DEF") + ": " + mInfo.m_iceDef.ToString("f1");
            }

            if (GameObject.Find("FireATKStatus"))
            {
                GameObject.Find("FireATKStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("FIRE ATK") + ": " + mInfo.m_fireAtt.ToString("f1");
            }

            if (GameObject.Find("FireDEFStatus"))
            {
                GameObject.Find("FireDEFStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("FIRE DEF") + ": " + mInfo.m_fireDef.ToString("f1");
            }

            if (GameObject.Find("PoisonATKStatus"))
            {

                GameObject.Find("PoisonATKStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("POISON ATK") + ": " + mInfo.m_poisonAtt.ToString("f1");
            }

            if (GameObject.Find("PoisonDEFStatus"))
            {
                GameObject.Find("PoisonDEFStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("POISON DEF") + ": " + mInfo.m_poisonDef.ToString("f1");
            }

            if (GameObject.Find("FlashATKStatus"))
            {
                GameObject.Find("FlashATKStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("FLASH ATK") + ": " + mInfo.m_flashAtt.ToString("f1");
            }

            if (GameObject.Find("FlashDEFStatus"))
            {
                GameObject.Find("FlashDEFStatus").GetComponent<UnityEngine.UI.Text>().text = GDataClassScript.Instance.getStr("FLASH DEF") + ": " + mInfo.m_flashDef.ToString("f1");
            }
        }

        List<Dictionary<string, string>> listInfo = null;
        // The scene bag lists a copy of the shared list; a store lists m_list itself.
        if (m_sceneBag == true)
        {
            listInfo = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> info in GDataClassScript.Instance.m_sceneItemList)
            {
                listInfo.Add(info);
            }
        }
        else
        {
            listInfo = m_list;
        }

        // A store whose m_list is still null stops here, after the labels, with no slots or cells
        // drawn.
        if (listInfo == null)
        {
            return;
        }

        // The content is reset to the origin and given this object's size, so the layout below
        // works from the bag's own width and height.
        RectTransform trans = m_content.GetComponent<RectTransform>();
        trans.anchoredPosition = new Vector2(0, 0);
        trans.sizeDelta = GetComponent<RectTransform>().sizeDelta;

        float startx = 3;

        // Example with a width of 706, a height of 300, m_rowCount 6 and m_bagSize 12: step = 700
        // / 7 = 100 and count = (int)(700 / 104) = 6. Then spaceX = (700 - 600) / 7 ≈ 14.29, and
        // spaceY = (294 - 2 * 114.29 + 14.29) / 2 ≈ 39.9, which centres two rows vertically.
        float step = (trans.sizeDelta.x - startx * 2) / (m_rowCount + 1);

        float starty = step * 0.5f;

        float spaceX = 4;
        int count = (int)((trans.sizeDelta.x - startx * 2) / (step + spaceX));
        spaceX = (trans.sizeDelta.x - startx * 2 - count * step) / (count + 1);

        float spaceY = (trans.sizeDelta.y - startx * 2 - (m_bagSize / count) * (step + spaceX) + spaceX) / 2;


        // The first cell sits at (spaceX + 3, -(spaceY + 3)); positions grow downward as negative
        // y.
        float posx = spaceX + startx;
        float posy = 0 - spaceY - startx;
        if (m_rm == null)
        {
            m_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
        }

        if (playerObj)
        {
            GameObject mObj = null;

            // Each of the nine slot codes has a placeholder object found by a status name. The new
            // slot button copies its anchors, pivot and position, takes its name and replaces it,
            // and a slot whose placeholder is missing is skipped.
            for (int i = 10000; i < 10000 + 9; i++)
            {
                string str = string.Empty;
                string itemID = string.Empty;

                if (i == 10000)
                {
                    str = "HelmetStatus";
                }
                if (i == 10001)
                {
                    str = "BreastplateStatus";
                }
                if (i == 10002)
                {
                    str = "BootsStatus";
                }
                if (i == 10003)
                {
                    str = "PauldronStatus";
                }
                if (i == 10004)
                {
                    str = "GlovesStatus";
                }
                if (i == 10005)
                {
                    str = "ShieldStatus";
                }
                if (i == 10006)
                {
                    str = "SwordStatus";
                }
                if (i == 10007)
                {
                    str = "GunStatus";
                }
                if (i == 10008)
                {
                    str = "OtherGunStatus";
                }

                if (i == 10000)
                {
                    itemID = mInfo.m_itemH;
                }
                if (i == 10001)
                {
                    itemID = mInfo.m_itemB;
                }
                if (i == 10002)
                {
                    itemID = mInfo.m_itemF;
                }
                if (i == 10003)
                {
                    itemID = mInfo.m_itemHa;
                }
                if (i == 10004)
                {
                    itemID = mInfo.m_itemHb;
                }
                if (i == 10005)
                {
                    itemID = mInfo.m_itemShield;
                }
                if (i == 10006)
                {
                    itemID = mInfo.m_itemSword;
                }
                if (i == 10007)
                {
                    itemID = mInfo.m_itemGun;
                }
                if (i == 10008)
                {
                    itemID = mInfo.m_itemLeftGun;
                }

                // The slot field holds a sceneLid, converted here to its item id for the icon and
                // object. It becomes an empty string when no entry matches, and the slot is then
                // drawn empty.
                Dictionary<string, string> info3 = GDataClassScript.Instance.getItemInfoBySceneLid(itemID, false);

                if (info3 != null)
                {
                    itemID = info3["itemid"].ToString();
                }
                else
                {
                    itemID = string.Empty;
                }

                GameObject titleObj = GameObject.Find(str);
                if (titleObj)
                {
                    // The selected slot uses the highlighted prefab and becomes m_curObj.
                    if (this.m_curItem == i)
                    {
                        mObj = (GameObject)Resources.Load("UIBagButtonSel");
                    }
                    else
                    {
                        mObj = (GameObject)Resources.Load("UIBagButton");
                    }
                    mObj = Object.Instantiate(mObj);
                    if (this.m_curItem == i)
                    {
                        m_curObj = mObj;
                    }
                    mObj.transform.parent = titleObj.transform.parent;

                    mObj.GetComponent<RectTransform>().anchorMax = titleObj.GetComponent<RectTransform>().anchorMax;
                    mObj.GetComponent<RectTransform>().anchorMin = titleObj.GetComponent<RectTransform>().anchorMin;
                    mObj.GetComponent<RectTransform>().pivot = titleObj.GetComponent<RectTransform>().pivot;
                    mObj.GetComponent<RectTransform>().anchoredPosition = titleObj.GetComponent<RectTransform>().anchoredPosition;
                    mObj.GetComponent<RectTransform>().sizeDelta = new Vector2(step, step);

                    mObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                    mObj.name = str;

                    // The old button is renamed, as its Destroy waits for the end of the frame, so
                    // that another pass in the same frame finds the new one.
                    titleObj.name = string.Empty;
                    UnityEngine.Object.Destroy(titleObj);

                    GameObject mTipObj = null;
                    // An object is made for the equipped item only, and it receives the entry's
                    // durability so the detail panel shows the saved value.
                    if (itemID.Length > 0)
                    {
                        mTipObj = m_rm.makeObjectByLid(itemID);
                        if (mTipObj)
                        {
                            m_objList.Add(mTipObj);
                            if (info3 != null)
                            {
                                RewardCommonScript info = mTipObj.GetComponent<RewardCommonScript>();
                                info.m_durability = float.Parse(info3["durability"]);

                            }
                        }
                    }

                    ButtonInfoScript info2 = mObj.GetComponent<ButtonInfoScript>();
                    info2.m_buttonID = itemID;
                    // The button index is the slot code itself, which is how onButtonDown and
                    // onUseItem tell a slot press from a list cell.
                    info2.m_buttonIndex = i;
                    if (mTipObj)
                    {
                        info2.m_obj = mTipObj;
                        if (this.m_curItem == i)
                        {
                            showItemInfo(mTipObj);
                        }
                    }

                    Image img = info2.m_image.GetComponent<Image>();
                    if (img)
                    {
                        if (itemID.Length > 0)
                        {
                            img.sprite = m_rm.getIconInResUseInfo(itemID);
                            if (img.sprite == null)
                            {
                                img.sprite = m_rm.getIconInRes(itemID);
                            }
                            img.color = new Color(1, 1, 1, 1);
                        }
                        else
                        {

                            // An empty gun slot shows the sprite of the player's current gun, at
                            // half opacity; any other empty slot is made fully transparent.
                            if (i == 10007 && mInfo && mInfo.m_gun)
                            {
                                img.sprite = mInfo.m_gun.GetComponent<SpriteRenderer>().sprite;
                                img.color = new Color(1, 1, 1, 0.5f);
                            }
                            else
                            {
                                img.sprite = null; img.color = new Color(0, 0, 0, 0);
                            }
                        }
                    }

                    info2.m_bottomText.GetComponent<UnityEngine.UI.Text>().text = string.Empty;

                    // The added component is given this object as m_msgReceiver.
                    mObj.AddComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;


                }
            }

        }

        // i counts cells, up to m_bagSize, and tableIndex counts entries consumed from listInfo.
        // Once the entries run out, the remaining cells are filled with empty buttons.
        int tableIndex = 0;
        for (int i = 0; i < m_bagSize; i++)
        {
            if (tableIndex < listInfo.Count)
            {
                Dictionary<string, string> info = listInfo[tableIndex++];
                // A null entry, or one whose object cannot be made, uses up one of the m_bagSize
                // passes without placing a button or moving the position.
                if (info == null)
                {
                    continue;
                }
                string itemID;
                info.TryGetValue("itemid", out itemID);

                string itemType;
                info.TryGetValue("itemtype", out itemType);

                string itemcategory;
                info.TryGetValue("itemcategory", out itemcategory);


                // The object is made before the category test, so entries that are filtered out
                // still land in m_objList and are destroyed by the next Relist.
                GameObject mRObj = m_rm.makeObjectByLid(itemID);
                if (mRObj == null)
                {
                    continue;
                }

                if (info != null)
                {
                    if (mRObj.GetComponent<RewardCommonScript>())
                    {
                        mRObj.GetComponent<RewardCommonScript>().m_durability = float.Parse(info["durability"]);
                    }
                }
                m_objList.Add(mRObj);

                RewardCommonScript rInfo = mRObj.GetComponent<RewardCommonScript>();
                ItemCommonScript rInfo2 = mRObj.GetComponent<ItemCommonScript>();

                // A filtered-out entry gives its cell back through i--. For example, with 12
                // cells, 5 entries and 2 matching, the grid shows 2 item buttons and 10 empty
                // ones.
                if (c_category != null)
                {
                    if (c_category.Length > 0)
                    {
                        if (info["itemcategory"] != c_category)
                        {
                            i--;
                            continue;
                        }
                    }
                }

                int newi = tableIndex - 1;

                GameObject newObj;

                // Selection is compared by list position, so the highlight follows the same entry
                // whatever the filter.
                if (this.m_curItem == newi)
                {
                    newObj = (GameObject)Resources.Load("UIBagButtonSel");
                }
                else
                {
                    newObj = (GameObject)Resources.Load("UIBagButton");
                }

                newObj = Object.Instantiate(newObj);

                if (this.m_curItem == newi)
                {
                    m_curObj = newObj;
                }

                newObj.transform.parent = m_content.transform;
                newObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                RectTransform trans2 = newObj.GetComponent<RectTransform>();
                trans2.anchoredPosition = new Vector2(posx, posy);
                trans2.sizeDelta = new Vector2(step, step);

                ButtonInfoScript info2 = newObj.GetComponent<ButtonInfoScript>();
                info2.m_buttonID = itemID;
                // The button index is the entry's position in the list that onUseItem, onRemoveItem
                // and onMoveItemTo index into, also when a category filter packs the cells.
                info2.m_buttonIndex = newi;
                info2.m_obj = mRObj;

                Image img = info2.m_image.GetComponent<Image>();
                if (img)
                {
                    img.sprite = m_rm.getIconInResUseInfo(itemID);
                    if (img.sprite == null)
                    {
                        img.sprite = m_rm.getIconInRes(itemID);
                    }
                    img.color = new Color(1, 1, 1, 1);
                }



                if (info2.m_bottomText)
                {
                    // The count label appears only for stacks above one, and count must be a
                    // numeric string.
                    if (int.Parse(info["count"]) > 1)
                    {
                        info2.m_bottomText.GetComponent<UnityEngine.UI.Text>().text = info["count"];
                    }
                    else
                    {
                        info2.m_bottomText.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                    }

                }
                if (newi == m_curItem)
                {
                    showItemInfo(mRObj);//显示另外的信息影响生命，魔法之列...
                }

                newObj.AddComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;

            }
            else
            {
                // Empty cells carry index -1 and no item id, so pressing one changes nothing in
                // onButtonDown.
                GameObject newObj = null;

                newObj = (GameObject)Resources.Load("UIBagButton");
                newObj = Object.Instantiate(newObj);

                newObj.transform.parent = m_content.transform;
                newObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                RectTransform trans2 = newObj.GetComponent<RectTransform>();
                trans2.anchoredPosition = new Vector2(posx, posy);
                trans2.sizeDelta = new Vector2(step, step);

                ButtonInfoScript info2 = newObj.GetComponent<ButtonInfoScript>();
                info2.m_buttonID = string.Empty;
                info2.m_buttonIndex = -1;

                if (info2.m_bottomText)
                {
                    info2.m_bottomText.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                }
                newObj.AddComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;

            }

            // After each cell, x advances by one step plus gap, and it wraps to a new row when the
            // next cell would pass the width. With the example metrics, the sixth cell sits at
            // about 588.7; the next would start at 703, and 703 + 114.29 > 706, so six cells fit
            // per row.
            posx += step + spaceX;
            if (posx + step + spaceX > trans.sizeDelta.x)
            {
                posx = spaceX + startx;
                posy -= step + spaceX;
            }

        }


        // The toolbar is looked up lazily here as in onPut, and refreshed after every rebuild.
        if (m_toolbar == null)
        {
            GameObject uiObj = GameObject.Find("UIItemMenu");
            if (uiObj)
            {
                m_toolbar = uiObj.GetComponent<UIToolBarScript>();
            }
        }
        if (m_toolbar)
        {
            m_toolbar.Relist(true);
        }

    }
}
