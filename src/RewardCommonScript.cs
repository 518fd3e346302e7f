/*
 * Holds a reward item's configuration as public fields, fills in its AttributeScript from the same
 * GameObject when none is assigned, moves it to the "reward" layer when shown and plays its sound
 * on impacts that are hard enough.
 */
using UnityEngine;

public class RewardCommonScript : ItemCommonScript {
	
    public GameObject m_effect;
	
    public string m_category = string.Empty;
    
    public string m_type = string.Empty;
    
    public string m_t = "m";
    
    public string m_index = string.Empty;
    
    public long m_count = 1;
    
    public string m_work = "soldier";
    
    public string m_showType = "jump";
    
    public string m_slugLid;
    
    public AttributeScript m_att;
    
    public AudioSource m_sound;
    
    public string m_path = string.Empty;
    
    public int identified = 0;
    
    public Vector3 m_slugAddr = new Vector3(1.9f, 0.8f, 0);
    
    public bool m_canEat = true;
    
    public bool m_playSound = true;
    
    public string m_serverItemID = string.Empty;
    
    public string m_name;
    
    public string m_note;
    
    public string m_currency = "conis";
    
    private bool m_configed = false;
    
    public int m_pickMode = 0;
    
    public bool m_onShop = false;
    
	public float m_price;
    // Use this for initialization
    void Start () {
		// A reference set in the inspector is kept; only a missing one is looked up on this
		// GameObject.
		if(m_att == null)
		{
        	m_att = gameObject.GetComponent<AttributeScript>();
		}
    }
    
    //显示的时候设置层
	public void onShow()
	{
		gameObject.layer = LayerMask.NameToLayer("reward");
	}
    
	public void configAttribute(){
	
	}
    
    void OnCollisionEnter2D(Collision2D obj)
    {    
	    if(m_sound)
	    {
	    	// Only impacts with a relative speed above 2 play the sound, so light touches and
	    	// resting contact stay silent.
	    	if(obj.relativeVelocity.magnitude > 2)
	    	{
	    		m_sound.Play();
	    	}	
	    }
    }

}
