/*
 * onEffect spawns six copies of m_smoke in a ring of radius 1 centred 1.8 below this object. Each
 * copy is pushed outward with no gravity, slowed by a SimFrictionForceScript and destroyed after
 * five seconds.
 */
using UnityEngine;
using LitJson;

public class bossAScript : MonoBehaviour
{
	public GameObject m_smoke;

	int m_timer = 0;
	// Use this for initialization
	void Start ()
	{

	}

	public void onEffect()
	{
		int l_count = 6;
		for(int a = 0; a < l_count; a++)
		{
			Vector2 l_pos = new Vector2();
			// Integer division gives 60 degrees per step, so the angles are 0, 60, …, 300.
			float l_ang = 360 / l_count * a;
			Vector2 l_temp = GDataClassScript.Instance.getLinePosByAngle(1f, l_ang);
			
			l_pos.x = transform.position.x;
			l_pos.y = transform.position.y -1.8f;
			l_pos+= l_temp;
			
			GameObject l_obj = (GameObject)GameObject.Instantiate(m_smoke, new Vector3(l_pos.x, l_pos.y, transform.position.z + 1), transform.rotation);
			Rigidbody2D l_rigidBody = l_obj.GetComponent<Rigidbody2D>();
			
			if(l_rigidBody == null)
			{
				l_rigidBody = l_obj.AddComponent<Rigidbody2D>();
			}
			
			l_rigidBody.mass = 0.1f;
			l_rigidBody.angularDrag = 0.05f;
			l_rigidBody.gravityScale = 0f;
			l_rigidBody.fixedAngle = true;
			
			Vector2 l_fixVelocity = GDataClassScript.Instance.getLinePosByAngle(80, l_ang);
			// Each copy is pushed with a force of 80 in the same direction as its offset, so the
			// ring spreads outward.
			l_rigidBody.AddForceAtPosition(l_fixVelocity, new Vector2(transform.position.x,transform.position.y), ForceMode2D.Force);

			float l_f = 0.9f;
			if(l_f > 0)
			{
			SimFrictionForceScript s = l_obj.AddComponent<SimFrictionForceScript>();
				s.setForce(l_f, 0);
			}
			
			l_obj.SetActive(true);
			Destroy(l_obj, 5f);
		}
	}

	void FixedUpdate()
	{
		// Counts physics steps and resets the counter after 40 when m_smoke is set; nothing else
		// happens here.
		if(m_timer++ > 40)
		{
			if(m_smoke)
			{
				m_timer = 0;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

}
