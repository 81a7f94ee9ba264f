using UnityEngine;
using System;
using System.Collections.Generic;

//This is a class we use to store an entry of our Ranked List
public class RankedPerson
{
	// Variables to store our person class
	public string Name = String.Empty;
	public string Points = "0";
	public string GamesPlayed = "0";
	public string GamesWon = "0";
	
	//Default constructor
	public RankedPerson()
	{
		Name = String.Empty;
		Points = "0";
		GamesPlayed = "0";
		GamesWon = "0";
	}
	// The regular constructor that takes in all the settings
	public RankedPerson(string theName, string thePoints, string theGamesPlayed, string theGamesWon)
	{
		Name = theName;
		Points = thePoints;
		GamesPlayed = theGamesPlayed;
		GamesWon = theGamesWon;
	}
}
