/*
 * Fills numbered friend slot images with loaded friend profile pictures for up to 30 frames after
 * login, and hides slots beyond the friend count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DisplayFriends : MonoBehaviour {
	
	private const int MAXLOADTIMES = 30;

	private List<Image> friendObjs = new List<Image>();

	private int loadTimesLeft = MAXLOADTIMES;

	
	void Start () {
		for (int i = 0; i < transform.childCount; i++) {
			// Strips the last character, so "Friend3" matches but a two-digit name such as
			// "Friend10" does not.
			if (transform.GetChild(i).gameObject.name.Substring(0, transform.GetChild(i).gameObject.name.Length - 1).ToLower() == "friend") {
				friendObjs.Add (transform.GetChild(i).GetComponent<Image>());
			}
		}
	}
	
	void Update () {
		if (Globals.Instance.loggedIn && Globals.Instance.FriendsLoaded && loadTimesLeft > 0) {
			DisplayFriendPics();
		}
	}
	
	void DisplayFriendPics() {
		for (int i = 0; i < Globals.Instance.FriendsInfo.Count; i++) {
			if (i < friendObjs.Count) {
				for (int j = 0; j < friendObjs.Count; j++) {
					string n = friendObjs[j].gameObject.name;
					
					// Slot names end in a 1-based digit, so friend i goes into the slot ending in
					// i+1, and only once that friend's picture has loaded.
					if (friendObjs[j].gameObject.name.Substring(n.Length - 1) == (i+1).ToString() && Globals.Instance.FriendsInfo[i].ProfilePic) {
						//expand picture to fit friend entry
						friendObjs[j].sprite = Globals.Instance.FriendsInfo[i].ProfilePic;
					}
				}
			} else {
				break;
			}
		}
		
		//disable extra gameobjects
		if (Globals.Instance.FriendAmt < friendObjs.Count) {
			// Uses list index, which follows child order: with 5 slots and FriendAmt 3, slots 3
			// and 4 are hidden.
			for (int i = Globals.Instance.FriendAmt; i < friendObjs.Count; i++) {
				friendObjs[i].gameObject.SetActive(false);
			}
		}

		loadTimesLeft--;
	}
} // end DisplayFriends
