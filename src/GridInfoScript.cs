using UnityEngine;

/// <summary>
/// Sits on a map grid cell that an item covering several cells (DrawableItemScript m_hold*) takes
/// up, and points back at the cell of the item's own object.
/// </summary>
public class GridInfoScript : MonoBehaviour
{
	public int m_hold = 0;//1 while an item covers this cell
	public int m_layer = -1;//layer of the covering item
	public int m_objPosX = -1;//cell that holds the item's object
	public int m_objPosY = -1;

	public void useThis (int c_layer)
	{
		m_hold = 1;
		m_layer = c_layer;
	}

	public void clearThis ()
	{
		m_hold = 0;
		m_layer = -1;
		m_objPosX = -1;
		m_objPosY = -1;
	}

	public bool isThisUsed ()
	{
		return m_hold > 0;
	}
}
