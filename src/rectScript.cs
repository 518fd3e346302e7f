/*
 * Holds integer x, y, w and h fields and has no behaviour.
 */
using UnityEngine;

public class rectScript : MonoBehaviour
{
	public int x;
	public int y;
	public int w;
	public int h;
}
