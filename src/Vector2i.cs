/*
 * Integer pair: a world size in chunks, a noise offset or a path-finding grid size (y stands for
 * the z axis there). Compared by value.
 */
using System;

public struct Vector2i : IEquatable<Vector2i> {
	public int x;
	public int y;

	public Vector2i(int x, int y) {
		this.x = x;
		this.y = y;
	}

	public static bool operator ==(Vector2i a, Vector2i b) {
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Vector2i a, Vector2i b) {
		return !(a == b);
	}

	public bool Equals(Vector2i other) {
		return this == other;
	}

	public override bool Equals(object obj) {
		return obj is Vector2i && this == (Vector2i)obj;
	}

	public override int GetHashCode() {
		return HashCode.Combine(x, y);
	}

	public override string ToString() {
		return "(" + x + ", " + y + ")";
	}
}
