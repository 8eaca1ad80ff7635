/*
 * Builds new arrays from existing ones, either by joining two of them or by copying a slice. The
 * discard helpers are slices taken through Sub.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrayUtil {
	public T[] Join<T>(T[] a, T[] b) {
		var c = new T[a.Length + b.Length]; int k = 0;
		for (int i = 0; i < a.Length; i++) c[k++] = a[i];
		for (int j = 0; j < b.Length; j++) c[k++] = b[j];
		return c;
	}
	/// <summary>
	/// end is exclusive, so Sub(a, 1, 4) copies a[1], a[2] and a[3].
	/// </summary>
	public T[] Sub<T>(T[] a, int start, int end) {
		var length = end - start;
		var b = new T[length];
		for (int i = 0; i < length; i++)
			b[i] = a[i + start];
		return b;
	}
	public T[] DiscardFirst<T>(T[] a) { return this.Sub<T>(a, 1, a.Length); }
	public T[] DiscardLast<T>(T[] a) { return this.Sub<T>(a, 0, a.Length - 1); }

}
