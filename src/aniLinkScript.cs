/*
 * Passes the onAttack and onAttackEnd animation events to m_obj. It calls the method on m_obj's
 * EnemyCommonScript and on its PlayerScript, each only if that component exists.
 */
using UnityEngine;

public class aniLinkScript : MonoBehaviour
{
	public GameObject m_obj;

	public void onAttack()
	{
		{
			EnemyCommonScript e = m_obj.GetComponent<EnemyCommonScript>();
			
			if(e)
			{
				e.onAttack();
			}
		}

		{
			PlayerScript e = m_obj.GetComponent<PlayerScript>();
			
			if(e)
			{
				e.onAttack();
			}
		}
	}

	public void onAttackEnd()
	{
		{
			EnemyCommonScript e = m_obj.GetComponent<EnemyCommonScript>();
			
			if(e)
			{
				e.onAttackEnd();
			}
		}

		{
			PlayerScript e = m_obj.GetComponent<PlayerScript>();
			
			if(e)
			{
				e.onAttackEnd();
			}
		}
	}
}
