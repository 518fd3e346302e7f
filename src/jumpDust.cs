using UnityEngine;

public class jumpDust : MonoBehaviour
{
	public virtual void OnCollisionEnter2D(Collision2D obj)
	{
		GameObject tar = obj.collider.gameObject;
		// Contact with flat ground, meaning a collider wider than it is tall, disables further
		// collisions with this object's BoxCollider2D.
		if(tar.tag == "ground")
		{
			if(obj.collider.bounds.size.x>obj.collider.bounds.size.y)
			{
				Physics2D.IgnoreCollision(obj.collider, gameObject.GetComponent<BoxCollider2D>(),true);
			}
		}
	}

	private void FixedUpdate()
	{
	}
}
