using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parts of one shop row that ShopScript fills in: title, note, and which price display is shown
/// (bought mark, price with coin or gem icon, plain price text, or the ad icon).
/// </summary>
public class shopButtonScript : MonoBehaviour {

    public Text m_title;
    public Text m_note;

    public GameObject m_buyedImage;
    public GameObject m_priceTextAndImage;
    public GameObject m_priceText;
    public GameObject m_priceImage;

    public Text m_textInPriceTextAndImage;
    public Image m_iconInPriceTextAndImage;
    public Text m_textInPriceText;
}
