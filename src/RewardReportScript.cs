using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rewards list on a level-end UI. addReword collects what was won; StartAni replaces the
/// previous list with one icon-and-text row per reward, side by side, fading in one after another.
/// </summary>
public class RewardReportScript : MonoBehaviour {

    List<string> m_lids = new List<string>();
    List<long> m_counts = new List<long>();
    List<GameObject> m_rows = new List<GameObject>();
    // Frames since StartAni, or -1 when no row is waiting to appear.
    int m_aniT = -1;
    // Frames between two rows appearing.
    int m_rowDelay = 20;

	// Update is called once per frame
	void Update () {
        if(m_aniT < 0) {
            return;
        }
        // Row i starts fading in at frame i * m_rowDelay; e.g. the third row after 40 frames.
        if(m_aniT % m_rowDelay == 0) {
            int l_index = m_aniT / m_rowDelay;
            if(l_index >= m_rows.Count) {
                m_aniT = -1;
                return;
            }
            if(m_rows[l_index]) {
                AutoShowForUI l_show = m_rows[l_index].AddComponent<AutoShowForUI>();
                l_show.setTime(0.05f, 1.0f, true);
            }
        }
        m_aniT++;
	}

    public void addReword(string c_lid, long c_count) {
        m_lids.Add(c_lid);
        m_counts.Add(c_count);
    }

    public void StartAni() {
        foreach(GameObject l_row in m_rows) {
            if(l_row) {
                Destroy(l_row);
            }
        }
        m_rows.Clear();

        ResManagerScript l_rm = null;
        GameObject l_mapObj = GameObject.Find("MapEditor");
        if(l_mapObj) {
            l_rm = l_mapObj.GetComponent<ResManagerScript>();
        }

        for(int i = 0; i < m_lids.Count; i++) {
            // A known reward shows "name(count)", anything else the count alone, as in the bag.
            string l_str = m_counts[i].ToString();
            Sprite l_icon = null;
            if(l_rm && m_lids[i] != null) {
                RewardCommonScript l_info = l_rm.getRewardInfo(m_lids[i]);
                if(l_info) {
                    l_str = GDataClassScript.Instance.getStr(l_info.m_name) + "(" + m_counts[i].ToString() + ")";
                }
                l_icon = l_rm.getIconInResUseInfo(m_lids[i]);
                if(l_icon == null) {
                    l_icon = l_rm.getIconInRes(m_lids[i]);
                }
            }

            GameObject l_row = (GameObject)Resources.Load("UIBagItemInfoIcon");
            if(l_row) {
                l_row = (GameObject)Instantiate(l_row);
            } else {
                l_row = new GameObject();
                l_row.AddComponent<RectTransform>();
                l_row.AddComponent<Text>();
            }
            l_row.name = "Reward" + i.ToString();
            l_row.GetComponentInChildren<Text>().text = l_str;
            if(l_row.GetComponentInChildren<Image>()) {
                l_row.GetComponentInChildren<Image>().sprite = l_icon;
            }
            l_row.transform.SetParent(transform, false);

            // Rows are 300 wide with a 30 gap, centred: two rows sit at -165 and 165.
            RectTransform l_rt = l_row.GetComponent<RectTransform>();
            l_rt.localScale = new Vector3(1, 1, 1);
            l_rt.anchoredPosition = new Vector2((i - (m_lids.Count - 1) / 2.0f) * 330, 0);
            l_rt.sizeDelta = new Vector2(300, 60);

            // Hidden until its turn; AutoShowForUI.setTime shows it again.
            l_row.SetActive(false);
            m_rows.Add(l_row);
        }

        m_lids.Clear();
        m_counts.Clear();
        m_aniT = 0;
    }

    /// <summary>
    /// Sent while the map is being submitted from this UI: its buttons stop taking presses until
    /// onWaitEnd.
    /// </summary>
    public void onWait() {
        setButtons(false);
    }

    public void onWaitEnd() {
        setButtons(true);
    }

    void setButtons(bool c_on) {
        foreach(Button l_button in gameObject.GetComponentsInChildren<Button>()) {
            l_button.interactable = c_on;
        }
    }
}
