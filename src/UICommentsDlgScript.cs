/*
 * Sends the text of a comment dialog to the player through the map's AutoMapShowScript, with a
 * cooldown kept on the device in PlayerPrefs under "lastComments". onSubmit compares the stored
 * send time with GDataClassScript's clock. Each outcome is reported through a new UIShowMessageDlg
 * placed under this object's parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICommentsDlgScript : MonoBehaviour {
	public GameObject m_input;

	public void onSubmit () {
		if (m_input.GetComponent<InputField>().text.Length > 0) {
			// An unset key reads back as an empty string, and the next two checks turn that into
			// "0". A stored value that is not a whole number makes long.Parse throw.
			string lastTime = PlayerPrefs.GetString("lastComments");
			if (lastTime == null) {
				lastTime = "0";
			}
			if (lastTime.Length <= 0) {
				lastTime = "0";
			}
			// Example: a stored 1000 and a clock of 1030 give 30, which is under 60, so the "try
			// again later" note is shown and nothing is sent.
			if (GDataClassScript.Instance.GetLongTime() - long.Parse(lastTime) < 60) {
				GameObject obj = (GameObject)Resources.Load("UIShowMessageDlg");
				if (obj) {
					obj = (GameObject)GameObject.Instantiate(obj);
					obj.transform.parent = this.gameObject.transform.parent;
					GDataClassScript.Instance.handleUI(obj);
					obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
					GameObject.Find("UIShowMessageDlgText").GetComponent<Text>().text = "You've just submitted your information, please take a break and try again later";
					return;
				}
			}

			GameObject map = GameObject.Find("MapEditor");
			if (map) {
				map.GetComponent<AutoMapShowScript>().sendMsgToThisPlayer(m_input.GetComponent<InputField>().text,"comments","comments",true);
				// The timestamp is written only after a send, so the cooldown starts only when
				// MapEditor was found.
				PlayerPrefs.SetString("lastComments",GDataClassScript.Instance.GetLongTime().ToString());
				{
					GameObject obj = (GameObject)Resources.Load("UIShowMessageDlg");
					if (obj) {
						obj = (GameObject)GameObject.Instantiate(obj);
						obj.transform.parent = this.gameObject.transform.parent;
						GDataClassScript.Instance.handleUI(obj);
						obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
						GameObject.Find("UIShowMessageDlgText").GetComponent<Text>().text = "Submitted";
					}
				}
			}

			// The dialog's parent is destroyed whether or not MapEditor was found.
			GameObject.Destroy(this.transform.parent.gameObject);

		} else {
			GameObject obj = (GameObject)Resources.Load("UIShowMessageDlg");
			if (obj) {
				obj = (GameObject)GameObject.Instantiate(obj);
				obj.transform.parent = this.gameObject.transform.parent;
				GDataClassScript.Instance.handleUI(obj);
				obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
				GameObject.Find("UIShowMessageDlgText").GetComponent<Text>().text = "You've not entered anything";
			}
		}
	}
}
