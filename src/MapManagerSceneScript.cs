/*
 * Lists six fixed map slots as rows inside m_mapContent and opens the chosen one in the editor.
 * relist clears the content, creates one UIMapRow per slot name, stacks the rows by m_cellHeight
 * and labels each with its file's last write time or "< empty >". A row tap reaches onButtonDown,
 * which records the index in m_curIndex, recolors rows through updateButtonColor, writes the slot
 * name into the SceneInfo object and calls onOpenMap. onOpenMap and onCreateMap set the edit
 * command, keep SceneInfo alive across the load and switch to the maptest scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



/// <summary>
/// this script is used in the map manager scene
/// It's to manage local maps: list and edit
/// </summary>
public class MapManagerSceneScript : MonoBehaviour
{
    public GameObject m_mapListView;
    public GameObject m_mapContent;

    public List<string> m_list;

    private int m_curIndex;
    private string m_path;

    private float m_cellHeight = 150;

    // Use this for initialization
    void Start()
    {
        // Slot files are looked up directly under the persistent data folder; the trailing slash
        // lets file names be appended by plain concatenation.
        m_path = Application.persistentDataPath + "/";

        // relist runs before m_cellHeight is recomputed, so this first layout uses the initial
        // 150; later relist calls use Screen.height / 11, an integer division (1080 pixels give
        // 98).
        relist();

        m_cellHeight = Screen.height / 11;

        GDataClassScript.Instance.handleUI(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// c_obj must carry a ButtonInfoScript whose m_buttonIndex is a valid position in m_list;
    /// m_mapFolder is set empty while m_mapName receives the slot's file name.
    /// </summary>
    public void onButtonDown(GameObject c_obj)
    {
        GameObject obj = c_obj;
        ButtonInfoScript bs = obj.GetComponent<ButtonInfoScript>();
        m_curIndex = bs.m_buttonIndex;

        updateButtonColor();

        GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder = string.Empty;
        GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapName = m_list[m_curIndex];

        onOpenMap();

        //2019 PAX DEMO 两个关卡需要开锁，
        string sm_name = "map" + m_curIndex + "CanUse";
        // The item key is built from the slot index, e.g. index 2 gives "map2CanUse"; it is added
        // with count 1 and saved only while its count is below 1, so repeated taps do not add it
        // again.
        if (GDataClassScript.Instance.getItemCount(sm_name, true) < 1)
        {
            GDataClassScript.Instance.addItem(sm_name, "other", "sys", "s", 1, true);
            GDataClassScript.Instance.saveToServer();
        }
    }

    /// <summary>
    /// Dims every button whose index differs from m_curIndex to alpha 0.2, keeping its RGB. It then
    /// flags the row at child position m_curIndex as selected and sets that row's first Image to
    /// alpha 0.3, which relies on child order matching the indices relist assigns.
    /// </summary>
    private void updateButtonColor()
    {
        //透明色
        ButtonInfoScript[] bsa = this.m_mapContent.GetComponentsInChildren<ButtonInfoScript>();
        foreach (ButtonInfoScript bs in bsa)
        {
            if (bs.m_buttonIndex != m_curIndex)
            {
                Color newColor = new Color(bs.gameObject.GetComponent<Image>().color.r,
                                            bs.gameObject.GetComponent<Image>().color.g,
                                            bs.gameObject.GetComponent<Image>().color.b, 0.2f);
                bs.gameObject.GetComponent<Image>().color = newColor;
            }
        }

        //Row选中; 选中的row颜色变化
        GameObject vgRow = this.m_mapContent.transform.GetChild(m_curIndex).gameObject;
        TableViewCellClickScript ts = vgRow.GetComponent<TableViewCellClickScript>();
        if (ts != null)
        {
            ts.m_isSelected = 1;
        }

        // GetComponentInChildren checks the row object itself first, so a row with its own Image
        // has that one recolored.
        Image vRowBk = vgRow.GetComponentInChildren<Image>();
        Color vjc = vRowBk.color;
        vgRow.GetComponentInChildren<Image>().color = new Color(vjc.r, vjc.g, vjc.b, 0.3f);
    }

    public void relist()
    {
        // GetComponentsInChildren also returns nested transforms and the content's own transform.
        // The content is skipped so rows can be added back to it, and everything below it is
        // destroyed.
        RectTransform[] obj = m_mapContent.GetComponentsInChildren<RectTransform>();

        foreach (RectTransform obj2 in obj)
        {
            GameObject cobj = obj2.gameObject;
            if (cobj != null)
            {
                if (cobj != m_mapContent)
                {
                    Destroy(cobj);
                }
            }
        }

        m_list.Clear();
        m_list = new List<string>();

        // The slot list is always these six names, whatever the folder holds; the scan below only
        // logs how many .xml files exist.
        m_list.Add("map.xml");
        m_list.Add("map2.xml");
        m_list.Add("map3.xml");
        m_list.Add("map4.xml");
        m_list.Add("map5.xml");
        m_list.Add("map6.xml");

        DirectoryInfo folder = new DirectoryInfo(m_path);
        FileInfo[] fileInfo = folder.GetFiles("*.xml", System.IO.SearchOption.TopDirectoryOnly);
        Debug.Log(fileInfo.Length);

        for (int i = 0; i < m_list.Count; i++)
        {
            GameObject rowPrefab = Resources.Load("UIMapRow") as GameObject;

            //////////////////////////////////////////
            GameObject newobj = Instantiate(rowPrefab) as GameObject;
            // Rows stack downward from the content's top: row i sits at y = -i * m_cellHeight,
            // e.g. row 3 at -294 with a cell height of 98, and takes the content's width.
            newobj.transform.parent = m_mapContent.transform;
            GDataClassScript.Instance.handleUI(newobj);

            RectTransform newrect = newobj.GetComponent<RectTransform>();
            newrect.anchoredPosition = new Vector3(0, -i * m_cellHeight, 0);
            newrect.sizeDelta = new Vector2(m_mapContent.GetComponent<RectTransform>().sizeDelta.x, m_cellHeight);
            newrect.localScale = new Vector3(1, 1, 1);
            /////////////////////////////////////////

            newobj.GetComponent<ButtonInfoScript>().m_buttonIndex = i;
            newobj.GetComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;
            newobj.GetComponent<TableViewCellClickScript>().m_id = i;

            // A slot without a file is still listed, labelled "< empty >", and tapping it still
            // opens the editor with that name.
            string timestr = string.Empty;

            if ( File.Exists ( m_path + m_list [i] ) )
            {
                FileInfo flist = new FileInfo(m_path + m_list[i]);
                timestr = flist.LastWriteTime.ToString(); //修改时间
            }
            else
            {
                timestr = "< empty >";
            }

            Text [] ts = newobj.GetComponentsInChildren<Text>();
            foreach (Text t in ts)
            {
                // Only a child named exactly "Text" gets the label; it fills the row and its font
                // is half the cell height, e.g. 49 for 98.
                if (t.gameObject.name == "Text")
                {
                    t.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    t.gameObject.GetComponent<RectTransform>().sizeDelta = newrect.sizeDelta;
                    t.text = timestr;
                    t.fontSize = (int)((float)m_cellHeight * 0.5f);
                }
            }
        }

        // The content is resized to hold every row, e.g. 6 * 98 = 588 high.
        m_mapContent.GetComponent<RectTransform>().sizeDelta = new Vector2(m_mapContent.GetComponent<RectTransform>().sizeDelta.x, m_cellHeight * m_list.Count);

        // Reapplies the selection colors to the newly built rows.
        updateButtonColor();
    }

    public void onCreateMap()
    {
        GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder = string.Empty;
        // onCreateMap always writes the fixed name "map1.xml" before switching to the editor.
        GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapName = "map1.xml";

        GameObject sc = GameObject.Find("SceneInfo");
        if (sc)
        {
            SceneLoadConfigScript sl = sc.GetComponent<SceneLoadConfigScript>();
            sl.m_command = "editMode";
        }

        // SceneInfo survives the load of maptest, carrying the command and map name set above.
        GameObject.DontDestroyOnLoad(sc);

        // Time scale is restored to 1 before leaving, so the next scene starts at normal speed.
        Time.timeScale = 1;

        Application.LoadLevel("maptest");

        GDataClassScript.Instance.saveLog("log", "edit", null);
    }

    public void onDeleteMap()
    {
    }

    public void onOpenMap()
    {
        GameObject sc = GameObject.Find("SceneInfo");
        if (sc)
        {
            SceneLoadConfigScript sl = sc.GetComponent<SceneLoadConfigScript>();
            sl.m_command = "editMode";
        }

        if (sc) GameObject.DontDestroyOnLoad(sc);

        Time.timeScale = 1;

        Application.LoadLevel("maptest");

        GDataClassScript.Instance.saveLog("log", "edit", null);
    }

    public void onBack()
    {
        Time.timeScale = 1;

        Application.LoadLevel("TilteScene");
    }
}
