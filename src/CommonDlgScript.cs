using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A one-button dialog ("ui/UICommonDlg"). The caller sets the title, the button text and m_tag,
/// which says what the dialog is for ("cave": going down to the next storey).
/// </summary>
public class CommonDlgScript : MonoBehaviour {

    public string m_tag = string.Empty;
    public Text m_title;
    public Text m_buttonText;

    /// <summary>
    /// Fades the dialog out and deletes it; a dialog already fading out is left to finish.
    /// </summary>
    public void hideThis() {
        if(gameObject.GetComponent<AutoHideUIScript>()) {
            return;
        }
        // A fade-in still running would fight the fade-out.
        AutoShowForUI l_show = gameObject.GetComponent<AutoShowForUI>();
        if(l_show) {
            Destroy(l_show);
        }
        AutoHideUIScript l_hide = gameObject.AddComponent<AutoHideUIScript>();
        l_hide.setTime(0.1f, 0.0f);
        l_hide.m_timer = 0;
        l_hide.m_delWhenHide = true;
    }
}
