/*
 * Only succeeds, spending an optional duration as a wait.
 */
using System;
using UnityEngine;

public class RestAction: Action {

	public RestAction() { }

	public RestAction(float duration) { 
		this.duration = duration;
	}

	public override ActionResult OnPerform()
	{
		return Succeed();
	}
}
