using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The editor's item dialog, shown for a priced tile the player has not activated yet: m_text
/// says what it costs (or that gems are short), m_note describes the tile, m_image is its icon and
/// m_obj the tile's resource object. The Ok button activates the tile for its price in gems.
/// </summary>
public class CommonMenusScript : MonoBehaviour {

    public GameObject m_obj;
    public string m_text = string.Empty;
    public string m_note = string.Empty;
    public Sprite m_image;

    // Where the dialog shows the three values above.
    public Text m_textLabel;
    public Text m_noteLabel;
    public Image m_imageLabel;

	// Update is called once per frame
	void Update () {
        // The caller sets the values just before showing the dialog, so they are copied each
        // frame rather than once.
        if(m_textLabel) {
            m_textLabel.text = m_text;
        }
        if(m_noteLabel) {
            m_noteLabel.text = m_note;
        }
        if(m_imageLabel) {
            m_imageLabel.sprite = m_image;
        }
	}

    /// <summary>
    /// Pays the tile's price in gems and puts one of it in the items, which is what lets the editor
    /// use it; too few gems only shows a note.
    /// </summary>
    public void onButtonOk() {
        DrawableItemScript l_info = null;
        if(m_obj) {
            l_info = m_obj.GetComponent<DrawableItemScript>();
        }
        if(l_info) {
            if(l_info.m_price > GDataClassScript.Instance.m_gemsCount) {
                GDataClassScript.Instance.showNote("Your gems are not sufficient to activate this item, take adventures in the scenes of other players to get gems for free");
                return;
            }
            GDataClassScript.Instance.m_gemsCount -= (long)l_info.m_price;
            GDataClassScript.Instance.saveGemsToLoc();
            GDataClassScript.Instance.addItem(l_info.m_lid);
            GDataClassScript.Instance.updateUI();
        }
        onButtonCancel();
    }

    public void onButtonCancel() {
        Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
    }
}
