using UnityEngine;

/// <summary>
/// A "clickBox" tile that the player presses by landing on it. The first press switches it on:
/// its animation goes to status 6, the "on" state that SwitchScript uses too.
/// </summary>
public class ClickBoxScript : MonoBehaviour {

    bool m_clicked = false;

    public void clickThis() {
        if(m_clicked) {
            return;
        }
        m_clicked = true;

        DrawableItemScript l_item = gameObject.GetComponent<DrawableItemScript>();
        if(l_item) {
            l_item.setAniStatus(6);
        }
        Animator l_ani = gameObject.GetComponent<Animator>();
        if(l_ani) {
            l_ani.SetInteger("status", 6);
        }
    }
}
