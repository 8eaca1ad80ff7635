/*
 * Holds the decor on one grid cell, at whole-number x and y, and shows or hides all of it
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All the decor standing on one grid cell.
/// </summary>
public class DecorPile
{
	private List<Decor> decor;
	public int x;
	public int y;

	public DecorPile(Vector3 position)
	{
		x = (int)position.x;
		y = (int)position.y;
		decor = new List<Decor>();
	}

	public void Add(Decor decorItem)
	{
		decor.Add(decorItem);
	}

	public void Remove(Decor decorItem)
	{
		decor.Remove(decorItem);
	}

	/// <summary>
	/// This is the pile's own list rather than a copy, so any change made through it changes the
	/// pile.
	/// </summary>
	public List<Decor> Decor()
	{
		return decor;
	}

	public void SetVisible(bool on)
	{
		for (int i = 0; i < decor.Count; i++) {
			decor[i].SetVisible(on);
		}
	}
}
