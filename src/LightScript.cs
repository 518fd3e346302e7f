/*
 * A light item that switches on when a "slug"-tagged collider enters its trigger. The first such
 * contact sets the Animator's "switch" to 1, plays the destroy sound and puts out the reward
 * unless the animation shows it. m_lightEffect is destroyed on every slug contact.
 */
using UnityEngine;

public class LightScript : ItemCommonScript
{
    public GameObject m_lightEffect;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "slug")
		{
            Animator tAni = gameObject.GetComponent<Animator>();
            if (tAni.GetInteger("switch") == 0)
            {
                tAni.SetInteger("switch", 1);
                if (m_destroySound)
                {
                    m_destroySound.Play();
                }
	
                if (!m_showRewardInAni)
                {
                    onPutReward();
                }
            }

            if (m_lightEffect)
            {
                GameObject.Destroy(m_lightEffect);
            }
        }
    }
}
