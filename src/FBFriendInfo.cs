/*
 * Holds one social friend's identifier, name, email, birthday and profile sprite, with the strings
 * starting empty and the picture null until set.
 */
using UnityEngine;

public class FBFriendInfo {
	private Sprite profilePic = null;

	private string id = string.Empty;
	private string playerName = string.Empty;
	private string email = string.Empty;
	private string birthday = string.Empty;

	public FBFriendInfo() {}

	/// <summary>
	/// Email and birthday are only set through their properties.
	/// </summary>
	public FBFriendInfo(string id, string name, Sprite profilePic) {
		this.id = id;
		this.playerName = name;
		this.profilePic = profilePic;
	}

	public string PrintInfo() {
		if (profilePic == null) {
			// With the name "abc" this yields "PlayerName: abcpic is null" followed by a newline.
			return "PlayerName: "+PlayerName+"pic is null\n";
		}
		return "PlayerName: "+PlayerName+"pic is set\n";
	}

	public string ID {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	public string PlayerName {
		get {
			return playerName;
		}
		set {
			playerName = value;
		}
	}

	public string Email {
		get {
			return email;
		}
		set {
			email = value;
		}
	}

	public string Birthday {
		get {
			return birthday;
		}
		set {
			birthday = value;
		}
	}

	public Sprite ProfilePic {
		get {
			return profilePic;
		}
		set {
			profilePic = value;
		}
	}
}
