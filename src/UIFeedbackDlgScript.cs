/*
 * Saves feedback text through GDataClassScript.saveLog, with a cooldown of 900 clock units stored
 * under "lastFeedback" (the existing comment marks it as 15 minutes). The cooldown is checked
 * before the text, so an empty submission inside the window gets the "try again later" note rather
 * than "not entered anything". A successful save records the time, shows "Submitted", sets game
 * time back to normal speed and destroys the dialog's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIFeedbackDlgScript : MonoBehaviour {
	public GameObject m_input;

	public void onSubmit () {
		{
			string lastTime = PlayerPrefs.GetString("lastFeedback");
			if (lastTime == null) {
				lastTime = "0";
			}
			if (lastTime.Length <= 0) {
				lastTime = "0";
			}
			// While the key is unset the comparison is against 0. Example: a stored 5000 and a
			// clock of 5600 give 600, which is under 900, so the method shows the note and
			// returns.
			if (GDataClassScript.Instance.GetLongTime() - long.Parse(lastTime) < 900) {//小于15分钟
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
		}
		if (m_input.GetComponent<InputField>().text.Length > 0) {
			GDataClassScript.Instance.saveLog("feedback",m_input.GetComponent<InputField>().text,null);
			PlayerPrefs.SetString("lastFeedback",GDataClassScript.Instance.GetLongTime().ToString());
			GameObject obj = (GameObject)Resources.Load("UIShowMessageDlg");
			if (obj) {
				obj = (GameObject)GameObject.Instantiate(obj);
				obj.transform.parent = this.gameObject.transform.parent;
				GDataClassScript.Instance.handleUI(obj);
				obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
				GameObject.Find("UIShowMessageDlgText").GetComponent<Text>().text = "Submitted";
			}
			// Time.timeScale is reset only on a successful save; the empty-text branch leaves it
			// unchanged.
			Time.timeScale = 1.0f;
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
