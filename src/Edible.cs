/*
 * Food item carrying nutrition and a comment; using it posts a ConsumeAction instead of the
 * default UseAction.
 */
using UnityEngine;

public class Edible : Usable {
	public int nutrition;
	public string comment;

	protected override IAction GetAction()
	{
		return new ConsumeAction(this);
	}
}
