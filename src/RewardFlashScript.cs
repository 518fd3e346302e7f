/*
 * Pulses the sprite material's "_LightValue" up and down on every physics step until setToDefMat
 * restores the default material and removes this component.
 */
using UnityEngine;

public class RewardFlashScript : MonoBehaviour {

	private Material m_mat;
	
	private float m_value = 0;
	private int m_d = 0;
	
	public Material m_defMat;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
	
		if(m_mat == null)
		{
			m_mat = GetComponent<SpriteRenderer>().material;
		}

		if(m_d == 0)
		{	
			// m_value moves by 3 per step, between 0 and about 102, so the light value swings
			// between 0 and about 1.33.
			m_mat.SetFloat ("_LightValue", 1.3f * (m_value / 100f));
	
			m_value += 3;
		
			if(m_value >= 100)
			{
				m_d = 1;
			}
		}
		
		if(m_d == 1)
		{	
			m_mat.SetFloat ("_LightValue", 1.3f * (m_value / 100f));
	
			m_value -= 3;
		
			if(m_value <= 0)
			{
				m_d = 0;
			}
		}
	}
	
	public void setToDefMat()
	{
		GetComponent<SpriteRenderer>().material = m_defMat;
		
		Destroy (this);
	}
}
