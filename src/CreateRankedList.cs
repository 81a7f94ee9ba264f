using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

// Make sure we set the Content Panel properly
public class CreateRankedList : MonoBehaviour
{	
	[SerializeField]
	private Transform contentPanelTransform;
	private List<RankedItem> rankedList = new List<RankedItem>();
	
	// This is the main function to create or re-create a roomlist
	//
	// List<RankedPerson> rankedPeople - This is a preset list we get from somewhere else that we will use as the input
	public void PopulateRanking(List<RankedPerson> rankedPeople)
	{
		// We start off with an empty list
		ClearRanking();
		
		// Now we make a Ranked Item Prefab for each element in our input list
		for(int i = 0; i < rankedPeople.Count; i++)
		{
			GameObject tempName = Instantiate(Resources.Load<GameObject>("Prefabs/RankedItem"));
			// This strips "(Clone)" from the name of the RankedItem instance.
			tempName.name = tempName.name.Substring(0, tempName.name.Length - 7);
			
			// We will now add the name, text from our json/received news
			RankedItem tempPlayer = tempName.GetComponent<RankedItem>();
			tempPlayer.Name = rankedPeople[i].Name;
			tempPlayer.Points = rankedPeople[i].Points;
			tempPlayer.Games = rankedPeople[i].GamesPlayed;
			tempPlayer.Won = rankedPeople[i].GamesWon;
			
			// We now add it to the list View and to our List
			tempName.transform.SetParent(contentPanelTransform, false);
			rankedList.Add(tempPlayer);
		}
	}
	
	// This clears our roomlist, effectively making it empty
	public void ClearRanking()
	{
		for(int i = 0; i < rankedList.Count; i++)
		{
			Destroy(rankedList[i].gameObject);
		}
		rankedList.Clear();
	}
}
