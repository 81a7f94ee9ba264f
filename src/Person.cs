using UnityEngine;
using System;

//This is a class we use to also sort our list into alphabetical order!
public class Person : IComparable<Person>
{
	// Variables to store our person class
	public string Name = String.Empty;
	
	//This will store the colour code
	public string Rank = String.Empty;
	
	//Default constructor
	public Person()
	{
		Name = String.Empty;
	}
	// The regular constructor that takes in a name and a rank colour
	public Person(string theName, string theRank = "white")
	{
		Name = theName;
		Rank = theRank;
	}
	
	//Sorting Algorithm
	public int CompareTo(Person aOther)
	{
		if(aOther == null)
		{
			return 1;
		}
		
		return Name.CompareTo(aOther.Name);
	}
}
