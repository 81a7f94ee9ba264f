/*
 * Shows one ranking row. Each property setter stores its value in a backing RankedPerson and
 * copies it to a Text field when that field is assigned in the editor. Getters read from the
 * backing object, so a value set while its Text is missing still reads back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RankedItem : MonoBehaviour
{
	[SerializeField]
	private Text nameOnUI;
	
	[SerializeField]
	private Text pointsOnUI;
	
	[SerializeField]
	private Text gamesOnUI;
	
	[SerializeField]
	private Text wonOnUI;

	private RankedPerson rankedPerson = new RankedPerson();

	public string Name
	{
		get
		{
			return rankedPerson.Name;
		}
		set
		{
			// Rebuilds the backing object if it is null before the value is stored.
			if(rankedPerson == null)
			{
				rankedPerson = new RankedPerson();
			}
			rankedPerson.Name = value;
			// Unity's object test skips the UI update when no Text is assigned or it has been
			// destroyed.
			if(nameOnUI)
			{
				nameOnUI.text = rankedPerson.Name;
			}
		}
	}
	
	public string Points
	{
		get
		{
			return rankedPerson.Points;
		}
		set
		{
			if(rankedPerson == null)
			{
				rankedPerson = new RankedPerson();
			}
			rankedPerson.Points = value;
			if(pointsOnUI)
			{
				pointsOnUI.text = rankedPerson.Points;
			}
		}
	}
	
	public string Games
	{
		get
		{
			return rankedPerson.GamesPlayed;
		}
		set
		{
			if(rankedPerson == null)
			{
				rankedPerson = new RankedPerson();
			}
			rankedPerson.GamesPlayed = value;
			if(gamesOnUI)
			{
				gamesOnUI.text = rankedPerson.GamesPlayed;
			}
		}
	}
	
	public string Won
	{
		get
		{
			return rankedPerson.GamesWon;
		}
		set
		{
			if(rankedPerson == null)
			{
				rankedPerson = new RankedPerson();
			}
			rankedPerson.GamesWon = value;
			if(wonOnUI)
			{
				wonOnUI.text = rankedPerson.GamesWon;
			}
		}
	}

}
