using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shortest path on a grid, moving up, down, left and right only.
/// </summary>
public class FindWayScript : MonoBehaviour
{
	// The grid, indexed [y, x]: 0 blocked, any other value free. FindWay marks its path with 3.
	public byte[,] R;
	public int m_width;
	public int m_height;

	bool isFree (int c_x, int c_y)
	{
		return c_x >= 0 && c_x < m_width && c_y >= 0 && c_y < m_height && R[c_y, c_x] != 0;
	}

	/// <summary>
	/// Returns the cells from c_start to c_end, both included, and sets them to 3 in R; null when
	/// either end is blocked or no path joins them (R is then left as it was).
	/// </summary>
	public List<Point> FindWay (Point c_start, Point c_end)
	{
		if (R == null || !isFree(c_start.x, c_start.y) || !isFree(c_end.x, c_end.y)) {
			return null;
		}
		// Breadth-first search; from[y, x] holds the index (y * m_width + x) of the cell it was
		// reached from, -1 while unvisited.
		int[,] from = new int[m_height, m_width];
		for (int y = 0; y < m_height; y++) {
			for (int x = 0; x < m_width; x++) {
				from[y, x] = -1;
			}
		}
		int[] dx = { 0, 1, 0, -1 };
		int[] dy = { -1, 0, 1, 0 };
		int start = c_start.y * m_width + c_start.x;
		int end = c_end.y * m_width + c_end.x;
		Queue<int> open = new Queue<int>();
		from[c_start.y, c_start.x] = start;
		open.Enqueue(start);
		while (open.Count > 0) {
			int cur = open.Dequeue();
			if (cur == end) {
				break;
			}
			int cx = cur % m_width;
			int cy = cur / m_width;
			for (int d = 0; d < 4; d++) {
				int nx = cx + dx[d];
				int ny = cy + dy[d];
				if (isFree(nx, ny) && from[ny, nx] < 0) {
					from[ny, nx] = cur;
					open.Enqueue(ny * m_width + nx);
				}
			}
		}
		if (from[c_end.y, c_end.x] < 0) {
			return null;
		}
		List<Point> path = new List<Point>();
		int p = end;
		while (true) {
			Point pt = new Point();
			pt.x = p % m_width;
			pt.y = p / m_width;
			path.Insert(0, pt);
			R[pt.y, pt.x] = 3;
			if (p == start) {
				break;
			}
			p = from[pt.y, pt.x];
		}
		return path;
	}
}
