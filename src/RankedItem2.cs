/*
 * Shows a name and score row in the same way as RankedItem: setters store into a RankedPerson2 and
 * copy into the assigned Text, and getters return the stored value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RankedItem2 : MonoBehaviour
{
	[SerializeField]
	private Text nameOnUI;
	
	[SerializeField]
	private Text scoreOnUI;
	
	private RankedPerson2 rankedPerson2 = new RankedPerson2();
	
	public string Name
	{
		get
		{
			return rankedPerson2.Name;
		}
		set
		{
			if(rankedPerson2 == null)
			{
				rankedPerson2 = new RankedPerson2();
			}
			rankedPerson2.Name = value;
			if(nameOnUI)
			{
				nameOnUI.text = rankedPerson2.Name;
			}
		}
	}
	
	public string Score
	{
		get
		{
			return rankedPerson2.Score;
		}
		set
		{
			// Rebuilds the backing object if it is null before the score is stored.
			if(rankedPerson2 == null)
			{
				rankedPerson2 = new RankedPerson2();
			}
			rankedPerson2.Score = value;
			if(scoreOnUI)
			{
				scoreOnUI.text = rankedPerson2.Score;
			}
		}
	}
	
}
