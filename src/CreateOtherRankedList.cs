using UnityEngine;
using System.Collections.Generic;

// The sibling of CreateRankedList for the boards of a name and a score
public class CreateOtherRankedList : MonoBehaviour
{
	[SerializeField]
	private Transform contentPanelTransform;
	private List<RankedItem2> rankedList = new List<RankedItem2>();

	public void PopulateRanking(List<RankedPerson2> rankedPeople)
	{
		ClearRanking();

		for(int i = 0; i < rankedPeople.Count; i++)
		{
			GameObject tempName = Instantiate(Resources.Load<GameObject>("Prefabs/RankedItem2"));
			// This strips "(Clone)" from the name of the RankedItem2 instance.
			tempName.name = tempName.name.Substring(0, tempName.name.Length - 7);

			RankedItem2 tempPlayer = tempName.GetComponent<RankedItem2>();
			tempPlayer.Name = rankedPeople[i].Name;
			tempPlayer.Score = rankedPeople[i].Score;

			tempName.transform.SetParent(contentPanelTransform, false);
			rankedList.Add(tempPlayer);
		}
	}

	public void ClearRanking()
	{
		for(int i = 0; i < rankedList.Count; i++)
		{
			Destroy(rankedList[i].gameObject);
		}
		rankedList.Clear();
	}
}
