/*
 * Integer position or offset in the block grid (a world block, a chunk or a cell inside a chunk).
 * Compared by value, so it works as a key and in List/Queue.Contains. Converts implicitly to
 * Vector3; a Vector3 is rounded component by component to build one.
 */
using System;
using UnityEngine;

public struct Vector3i : IEquatable<Vector3i> {
	public int x;
	public int y;
	public int z;

	public static readonly Vector3i zero    = new Vector3i(0, 0, 0);
	public static readonly Vector3i up      = new Vector3i(0, 1, 0);
	public static readonly Vector3i down    = new Vector3i(0, -1, 0);
	public static readonly Vector3i right   = new Vector3i(1, 0, 0);
	public static readonly Vector3i left    = new Vector3i(-1, 0, 0);
	public static readonly Vector3i forward = new Vector3i(0, 0, 1);
	public static readonly Vector3i back    = new Vector3i(0, 0, -1);

	public Vector3i(int x, int y, int z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	/// <summary>
	/// Rounds each component to the nearest integer, e.g. a face normal (0, 0.99, 0) gives (0, 1, 0).
	/// </summary>
	public Vector3i(Vector3 v) {
		x = Mathf.RoundToInt(v.x);
		y = Mathf.RoundToInt(v.y);
		z = Mathf.RoundToInt(v.z);
	}

	public static Vector3i operator +(Vector3i a, Vector3i b) {
		return new Vector3i(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Vector3i operator -(Vector3i a, Vector3i b) {
		return new Vector3i(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public static bool operator ==(Vector3i a, Vector3i b) {
		return a.x == b.x && a.y == b.y && a.z == b.z;
	}

	public static bool operator !=(Vector3i a, Vector3i b) {
		return !(a == b);
	}

	public static implicit operator Vector3(Vector3i v) {
		return new Vector3(v.x, v.y, v.z);
	}

	public bool Equals(Vector3i other) {
		return this == other;
	}

	public override bool Equals(object obj) {
		return obj is Vector3i && this == (Vector3i)obj;
	}

	public override int GetHashCode() {
		return HashCode.Combine(x, y, z);
	}

	public override string ToString() {
		return "(" + x + ", " + y + ", " + z + ")";
	}
}
