using UnityEngine;
using System;
using System.Collections.Generic;

//This is a class we use to store an entry of our Ranked List
public class RankedPerson2
{
	// Variables to store our person class
	public string Name = String.Empty;
	/// <summary>
	/// The score is a display string and defaults to "0".
	/// </summary>
	public string Score = "0";
	
	//Default constructor
	public RankedPerson2()
	{
		Name = String.Empty;
		Score = "0";
	}
	// The regular constructor that takes in all the settings
	public RankedPerson2(string theName, string theScore)
	{
		Name = theName;
		Score = theScore;
	}
}
