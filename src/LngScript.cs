/*
 * Loads a text resource of translation pairs named by the current language code and translates
 * strings by exact match on their English form. getStr loads the table on first use, choosing the
 * code from the system language through GetLanguageAB. It returns the input unchanged when no pair
 * matches. handleUI runs every Text under a given object, or under "Canvas", through getStr.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LngScript : MonoBehaviour
{
	#region 语言类型
	public const string LANGUAGE_ENGLISH    = "en"; // English
	public const string LANGUAGE_CHINESE    = "cn"; // Chinese
	public const string LANGUAGE_JAPANESE   = "jp"; // Japanese
	public const string LANGUAGE_FRENCH	    = "fr"; // French
	public const string LANGUAGE_GERMAN	    = "ge"; // German
	public const string LANGUAGE_ITALY	    = "it"; // Italian
	public const string LANGUAGE_KOREA	    = "kr"; // Korean
	public const string LANGUAGE_RUSSIA	    = "ru"; //  Russian
	public const string LANGUAGE_SPANISH    = "sp"; // Spanish
	#endregion

	/// <summary>
	/// One dictionary per pair: "en" holds the English key and "str" the translation.
	/// </summary>
	private List <Dictionary<string, string>> m_list;
    /// <summary>
    /// Code of the resource that load reads. getStr overwrites it from the system language only on
    /// the first lookup, so a value set beforehand takes effect only through a direct load call.
    /// </summary>
    public string m_curLen = LngScript.LANGUAGE_ENGLISH;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Rebuilds the table from scratch and skips lines with no separator. Three line forms are
    /// read, checked in this order: "key==&gt;text", "text&lt;==key" and "key,text".
    /// </summary>
    public void load()
    {
        m_list = new List<Dictionary<string, string>>();

        string tstr = Resources.Load(m_curLen).ToString();
        tstr.Replace("\r\n", "\n");
        tstr.Replace("\r", "\n");
        // Splits on '\n' only; any '\r' left on a line is stripped from both halves below.
        string[] tStrs = tstr.Split("\n"[0]);
        foreach (var item in tStrs)
        {
            int tI = item.IndexOf("==>");
            if (tI >= 0)
            {
                string tsa = item.Substring(0, tI);
                // For "ab==>cd", tI is 2, so the key is "ab" and the text is Substring(5, 2),
                // which is "cd".
                string tst = item.Substring(tI + 3, item.Length - 3 - tI);
                Dictionary<string, string> mm = new Dictionary<string, string>();
                tsa = tsa.Replace("\n", string.Empty);
                tsa = tsa.Replace("\r", string.Empty);
                tsa = tsa.Replace("\r\n", string.Empty);

                tst = tst.Replace("\n", string.Empty);
                tst = tst.Replace("\r", string.Empty);
                tst = tst.Replace("\r\n", string.Empty);

                mm.Add(LngScript.LANGUAGE_ENGLISH, tsa);
                mm.Add("str", tst);
                m_list.Add(mm);
            }
            else
            {
                tI = item.IndexOf("<==");
                if (tI >= 0)
                {
                    string tsa = item.Substring(0, tI);
                    string tst = item.Substring(tI + 3, item.Length - 3 - tI);
                    Dictionary<string, string> mm = new Dictionary<string, string>();
                    tsa = tsa.Replace("\n", string.Empty);
                    tsa = tsa.Replace("\r", string.Empty);
                    tsa = tsa.Replace("\r\n", string.Empty);

                    tst = tst.Replace("\n", string.Empty);
                    tst = tst.Replace("\r", string.Empty);
                    tst = tst.Replace("\r\n", string.Empty);

                    // In this form the halves are swapped, so the right side is the key.
                    mm.Add(LngScript.LANGUAGE_ENGLISH, tst);
                    mm.Add("str", tsa);
                    m_list.Add(mm);
                }
                else
                {
                    // Only the first comma splits, so "Play,Go, now" gives key "Play" and text
                    // "Go, now". A line containing "==>" or "<==" never reaches here.
                    tI = item.IndexOf(",");
                    if (tI >= 0)
                    {
                        string tsa = item.Substring(0, tI);
                        string tst = item.Substring(tI + 1, item.Length - 1 - tI);
                        Dictionary<string, string> mm = new Dictionary<string, string>();

                        tsa = tsa.Replace("\n", string.Empty);
                        tsa = tsa.Replace("\r", string.Empty);
                        tsa = tsa.Replace("\r\n", string.Empty);

                        tst = tst.Replace("\n", string.Empty);
                        tst = tst.Replace("\r", string.Empty);
                        tst = tst.Replace("\r\n", string.Empty);


                        mm.Add(LngScript.LANGUAGE_ENGLISH, tsa);
                        mm.Add("str", tst);
                        m_list.Add(mm);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search, so with duplicate keys the earliest line wins. Keys must match exactly,
    /// including any spaces around the separator.
    /// </summary>
    public string getStr(string c_en)
    {
        if (m_list == null)
        {
            m_curLen = GetLanguageAB(Application.systemLanguage);
			load();
        }
        for (int i = 0; i < m_list.Count; i++)
        {
            Dictionary<string, string> tdi = (Dictionary<string, string>)m_list[i];
			if (tdi[LngScript.LANGUAGE_ENGLISH] == c_en)
            {
                return tdi["str"];
            }
        }

        return c_en;
    }


	/// <summary>
	/// Without an object it falls back to "Canvas" and does nothing when that is missing too. Each
	/// label's current text is replaced by its translation. A label that was already translated is
	/// looked up again by its translated text and kept unless that text is also a key.
	/// </summary>
	public void handleUI(GameObject c_obj)
	{

		GameObject tobjCanvas = c_obj;
		if (tobjCanvas == null)
        {
       		tobjCanvas = GameObject.Find("Canvas"); 
        }
		if (tobjCanvas == null) return;

		Text[] tComs = tobjCanvas.GetComponentsInChildren<Text>();

        foreach (var item in tComs)
        {
            item.text = getStr(item.text);
        }

    }

	/// <summary>
	/// Maps the system language to one of the codes above. French, German, Italian, Japanese,
	/// Korean, Russian and Spanish get their own code, and the three Chinese values give "cn". The
	/// other listed languages give "en", and any value not listed falls to the default "cn".
	/// </summary>
	private string GetLanguageAB(SystemLanguage language)
	{
		switch (language)
		{
			case SystemLanguage.Afrikaans:                              // 南非荷兰语
			case SystemLanguage.Arabic:                                 // 阿拉伯语
			case SystemLanguage.Basque:                                 // 巴斯克语
			case SystemLanguage.Belarusian:                             // 白俄罗斯语
			case SystemLanguage.Bulgarian:                              // 保加利亚语
			case SystemLanguage.Catalan:                                // 加泰罗尼亚语
				return LngScript.LANGUAGE_ENGLISH;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:                     // 中文
				return LngScript.LANGUAGE_CHINESE;
			case SystemLanguage.Czech:                                  // 捷克语
			case SystemLanguage.Danish:                                 // 丹麦语
			case SystemLanguage.Dutch:                                  // 荷兰语
			case SystemLanguage.English:                                // 英语
			case SystemLanguage.Estonian:                               // 爱沙尼亚语
			case SystemLanguage.Faroese:                                // 法罗语
			case SystemLanguage.Finnish:                                // 芬兰语
				return LngScript.LANGUAGE_ENGLISH;
			case SystemLanguage.French:                                 // 法语
				return LngScript.LANGUAGE_FRENCH;
			case SystemLanguage.German:                                 // 德语
				return LngScript.LANGUAGE_GERMAN;
			case SystemLanguage.Greek:                                  // 希腊语
			case SystemLanguage.Hebrew:                                 // 希伯来语
			case SystemLanguage.Icelandic:                              // 冰岛语
			case SystemLanguage.Indonesian:                             // 印度尼西亚语
				return LngScript.LANGUAGE_ENGLISH;
			case SystemLanguage.Italian:                                // 意大利语
				return LngScript.LANGUAGE_ITALY;
			case SystemLanguage.Japanese:                               // 日语
				return LngScript.LANGUAGE_JAPANESE;
			case SystemLanguage.Korean:                                 // 韩语
				return LngScript.LANGUAGE_KOREA;
			case SystemLanguage.Latvian:                                // 拉脱维亚语
			case SystemLanguage.Lithuanian:                             // 立陶宛语
			case SystemLanguage.Norwegian:                              // 挪威语
			case SystemLanguage.Polish:                                 // 波兰语
			case SystemLanguage.Portuguese:                             // 葡萄牙语
			case SystemLanguage.Romanian:                               // 罗马尼亚语
				return LngScript.LANGUAGE_ENGLISH;
			case SystemLanguage.Russian:                                // 俄语
				return LngScript.LANGUAGE_RUSSIA;
			case SystemLanguage.SerboCroatian:                          // 塞尔维亚·克罗地亚语
			case SystemLanguage.Slovak:                                 // 斯洛伐克语
			case SystemLanguage.Slovenian:                              // 斯洛文尼亚语
				return LngScript.LANGUAGE_ENGLISH;
			case SystemLanguage.Spanish:                                // 西班牙语
				return LngScript.LANGUAGE_SPANISH;
			case SystemLanguage.Swedish:                                // 瑞典语
			case SystemLanguage.Thai:                                   // 泰语
			case SystemLanguage.Turkish:                                // 土耳其语
			case SystemLanguage.Ukrainian:                              // 乌克兰语
			case SystemLanguage.Vietnamese:                             // 越南语
			case SystemLanguage.Unknown:                                // 未知
				return LngScript.LANGUAGE_ENGLISH;
			default:
				return LngScript.LANGUAGE_CHINESE;
		}
	}
}
