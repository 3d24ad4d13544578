/*
 * A mutable ID/value pair; Value is untyped and may hold any stored type.
 */
using UnityEngine;
using System;

public class SavegameItem   
{
	public String ID;
	public object Value;
	
	public SavegameItem(string theID, object theValue)
	{
		this.ID = theID;
		this.Value = theValue;
	}
}
