/*
 * Delays a layer change by a count of physics steps. FixedUpdate idles until setTimer gives a
 * non-negative count, then counts it down and at zero applies the named layer and removes itself.
 */
using UnityEngine;

public class AutoSetLayerScript : MonoBehaviour {
    
    public string m_layerName = string.Empty;

	// Use this for initialization
	void Start () {
	
	}
	
    int m_timer = -1;
	// Update is called once per frame
	void FixedUpdate () {
        if(m_timer < 0) {
            return;
        }

        if(m_timer > 0) {
            m_timer--;
        }

        if(m_timer == 0) {
            gameObject.layer = LayerMask.NameToLayer(m_layerName);
            Destroy(this);
        }
	}

    public void setTimer(int c_time, string c_layer) {
        m_timer = c_time;
        m_layerName = c_layer;
    }
}
