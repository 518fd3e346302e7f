/// <summary>
/// A cell of a grid: column x, row y.
/// </summary>
public class Point
{
	public int x;
	public int y;
}
