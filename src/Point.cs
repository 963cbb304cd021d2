using UnityEngine;

/// <summary>
/// Struct containing integer points for grid movement
/// </summary>
public struct Point {
	public int x;
	public int z;
	
	public Point(int xx, int zz) {
		this.x = xx;
		this.z = zz;
	}
	
	/// <summary>
	/// Unity's RoundToInt sends halves to the even integer: 2.5 gives 2, 3.5 gives 4.
	/// </summary>
	public Point(float xx, float zz) : this(Mathf.RoundToInt(xx), Mathf.RoundToInt(zz)) {}
	public Point(Vector2 vec) : this(Mathf.RoundToInt(vec.x), Mathf.RoundToInt(vec.y)) {}
	/// <summary>
	/// Takes x and z; y is dropped.
	/// </summary>
	public Point(Vector3 vec) : this(Mathf.RoundToInt(vec.x), Mathf.RoundToInt(vec.z)) {}
	
	/// <summary>
	/// Gets the string representation of my values
	/// </summary>
	/// <returns>My simple string representation</returns>
	public override string ToString ()
	{
		return string.Format ("{0},{1}", this.x, this.z);
	}
	
	/// <summary>
	/// Gets the Point where we'd end up if we move in the opposite direction from <see cref="Point"/>
	/// </summary>
	public Point Reverse() {
		return new Point(-x, -z);
	}

	/// <summary>
	/// 0,0
	/// </summary>
	public static Point zero {
		get {
			return new Point(0, 0);
		}
	}
	
	public static Point operator +(Point a, Point b ) {
		return new Point(a.x + b.x, a.z + b.z);
	}
	
	public static Point operator -(Point a, Point b ) {
		return new Point(a.x - b.x, a.z - b.z);
	}
	
	/// <summary>
	/// Componentwise product, not a dot product: (2, 3) * (4, 5) is (8, 15).
	/// </summary>
	public static Point operator *(Point a, Point b ) {
		return new Point(a.x * b.x, a.z * b.z);
	}
	
	public static Point operator *(Point a, int b ) {
		return new Point(a.x * b, a.z * b);
	}
}
