/*
 * Drives the map options panel. Start fills a theme dropdown from the theme list JSON held by
 * GDataClassScript, preselects the theme stored on the MapEditor's AutoMapShowScript, and shows
 * the default scene size. Picking a theme writes its name and mode to the map at once. onSave
 * checks the typed size, copies the theme, background, light and fill settings to the map, stores
 * the size globally, rebuilds the map and returns to editor mode. onCancel either leaves for the
 * MapManager scene or returns to the editor, and removes the panel's parent in that case.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MapInfoOptionsScript: MonoBehaviour
{
    public Dropdown m_themeList;
    public InputField m_mapWidth;
    public InputField m_mapHeight;

    public AutoMapShowScript m_map;

    public JsonData m_json;    //加载json文件，列出主题

    public Toggle m_isUseLightEffect;
    public Toggle m_isAutoFill;

    void Start()
    {
        // Start needs a scene object named MapEditor; ClickDropdown, onCancel and onSave all work
        // through m_map.
        m_map = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();

        JsonData vJson = JsonMapper.ToObject(GDataClassScript.Instance.m_themeListJson);

        m_mapWidth.text = GDataClassScript.Instance.m_sceneDefW.ToString();
        m_mapHeight.text = GDataClassScript.Instance.m_sceneDefH.ToString();

        // Without a "themes" array the dropdown gets no options and ClickDropdown is never
        // attached.
        if (((IDictionary)vJson).Contains("themes"))
        {
            this.m_json = vJson["themes"];
            if (this.m_json.IsArray)
            {
                for (int i = 0; i < this.m_json.Count; i++)
                {
                    // Each theme entry needs "caption" and "name" values here; ClickDropdown and
                    // onSave also read "mode".
                    Dropdown.OptionData acopt = new Dropdown.OptionData();

                    JsonData item = this.m_json[i];
                    acopt.text = item["caption"].ToString();

                    // The caption is set only while handling the first item: a single theme shows
                    // its caption, while several show the map's stored theme name.
                    if (i == 0)
                    {
                        if (this.m_json.Count == 1)
                        {
                            this.m_themeList.captionText.text = item["caption"].ToString();
                        }
                        else
                        {
                            this.m_themeList.captionText.text = m_map.m_mapTheme;
                        }
                    }

                    this.m_themeList.options.Add(acopt);

                    // Options are matched by "name", the same key that ClickDropdown and onSave
                    // write back, so the stored theme is preselected.
                    if (item["name"].ToString() == m_map.m_mapTheme)
                    {
                        this.m_themeList.value = i;
                    }
                }

                // The listener is attached after the loop, so setting value during preselection
                // does not call ClickDropdown.
                this.m_themeList.onValueChanged.AddListener(ClickDropdown);
            }
        }

        m_isUseLightEffect.isOn = m_map.m_useCustLight;
    }

    /// <summary>
    /// The index is the dropdown position, which equals the position in m_json because options are
    /// added in array order; the "mode" cast needs an integer JSON value.
    /// </summary>
    private void ClickDropdown(int index)
    {
        JsonData item = this.m_json[index];
        m_map.m_mapTheme = item["name"].ToString();
        m_map.m_gameMode = (int)item["mode"];
    }

    public void onCancel()
    {
        // A zero width or height sends the user back to the MapManager scene; otherwise the editor
        // resumes and the panel's parent object is destroyed.
        if (m_map.m_width == 0 || m_map.m_height == 0)
        {
            Application.LoadLevel("MapManager");
        }
        else
        {
            m_map.gotoEditorMode();

            Destroy(this.gameObject.transform.parent.gameObject);
        }
    }

    public void onSave()
    {
        int newW = 0;
        int newH = 0;

        // Text that does not parse becomes 0, which then fails the range checks below; for example
        // "abc" gives newW 0 and the note is shown.
        bool isNum = int.TryParse(m_mapWidth.text, out newW);
        if (!isNum) newW = 0;

        isNum = int.TryParse(m_mapHeight.text, out newH);
        if (!isNum) newH = 0;

        // Width must lie in 10..600 and height in 8..600, both inclusive; on failure nothing on
        // the map changes and the panel stays open.
        if (newW < 10 || newW > 600)
        {
            GDataClassScript.Instance.showNote("The width and height of the scene should be larger than 10 but less than 600.");
            return;
        }

        if (newH < 8 || newH > 600)
        {
            GDataClassScript.Instance.showNote("The width and height of the scene should be larger than 10 but less than 600.");
            return;
        }
        
        // The theme is read again from the dropdown's current value, so the save applies it even
        // if ClickDropdown never fired.
        JsonData vjd = this.m_json[m_themeList.value];
        m_map.m_mapTheme = vjd["name"].ToString(); 
        m_map.m_gameMode = (int)vjd["mode"];

        // A missing or null background key clears the resource to an empty string instead of
        // keeping the previous theme's value.
        if ( ((IDictionary)vjd).Contains("bka") && vjd["bka"]!=null )
        {
            m_map.m_backgroundARes = vjd["bka"].ToString();
        }
        else
        {
            m_map.m_backgroundARes = string.Empty;
        }
        
        if (((IDictionary)vjd).Contains("bkb") && vjd["bkb"] != null)
        {
            m_map.m_backgroundBRes = vjd["bkb"].ToString();
        }
        else
        {
            m_map.m_backgroundBRes = string.Empty;
        }

        m_map.m_useCustLight = m_isUseLightEffect.isOn;

        //仅对关卡使用的管道主题，开启室外填充
        if (((IDictionary)vjd).Contains("indoor") && (bool)vjd["indoor"] == true)
        {
            m_map.m_fillUseGround = true;
        }
        else if (m_isAutoFill != null)
        {
            m_map.m_fillUseGround = m_isAutoFill.isOn;
        }
        else
        {
            m_map.m_fillUseGround = false;
        }

        // Fill precedence: an indoor theme forces filling, otherwise the auto-fill toggle decides,
        // otherwise filling is off; mode 2 then overrides all of these to true.
        if (m_map.m_gameMode == 2)
        {
            m_map.m_fillUseGround = true; //如果是横版关卡，则控制填充
        }

        if (!m_map.m_fillUseGround)
        {
            m_map.m_defFillPenLid = string.Empty; //这样，就不会使用默认关卡带来的填充，以免和室外填充风格不匹配。
        }

        // The size goes to the global data object, not to m_map, and is written before resetMap
        // and gotoEditorMode run.
        GDataClassScript.Instance.m_curMapWidth = newW;
        GDataClassScript.Instance.m_curMapHeight = newH;

        m_map.resetMap();
        m_map.gotoEditorMode();

        Destroy(this.gameObject.transform.parent.gameObject);
    }
}
