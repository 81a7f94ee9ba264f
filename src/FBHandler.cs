/*
 * Wraps the Facebook SDK for a Unity game in a single object that outlives scene loads, and stores
 * what it fetches on Globals. Awake starts the SDK; a login, whether from Login or from a session
 * the SDK restores, ends in LoginComplete. LoginComplete starts three requests at once: the
 * player's picture, the player's profile fields and the friends list. Each picture takes two
 * steps: a Graph API call that returns the image URL, then a coroutine that downloads it and hands
 * the texture to a callback. Failed profile-and-friends queries are repeated every two seconds,
 * and every action that DoAction dispatches first checks FB.IsLoggedIn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FBHandler : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance. APICallback and GetFriendsCallBack both overwrite
    /// it with the latest deserialized list.
    /// </summary>
    static List<object> friends = null;

    bool loadingFBPic = false;
    bool fBPicLoaded = false;
    bool fbLogin = false;
    /// <summary>
    /// Friend pictures still expected. GetFriendsCallBack sets it and FriendPictureCallback counts
    /// it down.
    /// </summary>
    int friendPicAmtleft = 0;

    /// <summary>
    /// Graph query used for the profile, the friend count and the friends list alike. RetryQuery
    /// always resends this string.
    /// </summary>
    string myQueryString = "me?fields=id,name,friends,email,birthday";
    string invitableFriendsString = "/{user-id}/invitable_friends";
    string FriendSelectorTitle = "PostalGame Friend Invite";
    string FriendSelectorMessage = "Come join me and play the family friendly Postal Game!";
    string FriendSelectorFilters = "\"app_non_users\"]";
    string FriendSelectorData = "{}";
    string FriendSelectorExcludeIds = "";
    string FriendSelectorMax = "";
    string appId = "YOUR_FACEBOOK_APP_ID";

    /// <summary>
    /// Read by GetuserInfoCallBack to decide whether to send the chat-server login. Login sets it
    /// from its argument, and SetInit clears it for a restored session.
    /// </summary>
    bool changeScene = true;

    delegate void LoadPictureCallback(Texture texture, string id);

    FBFriendInfo myInfo = new FBFriendInfo();
    List<FBFriendInfo> fbFriends = new List<FBFriendInfo>();

    bool isFBDoneInitializing = false;

    public enum FBAction
    {
        SHARE = 0,
        INVITE = 1,
        DETECTFRIENDS = 2,
        GETPICTURE = 3,
        GETFRIENDSINFO = 4
    }

    private static FBHandler _instance = null;
    public static FBHandler Instance
    {
        get
        {
            // Finds the handler by the suffixed name. If none is found, a new object and component
            // are created; either way InitInstance runs before the object is kept across scenes.
            if(_instance == null)
            {
                GameObject temp = null;
                //check to see if there is an instance in the scene
                if(!GameObject.Find("FBHandlerDontDestroy"))
                {
                    temp = new GameObject("FBHandlerDontDestroy");
                    _instance = temp.AddComponent<FBHandler>();
                    _instance.InitInstance();
                }
                else
                {
                    temp = GameObject.Find("FBHandlerDontDestroy");
                    _instance = temp.GetComponent<FBHandler>();
                    _instance.InitInstance();
                }
                
                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }

    void InitInstance()
    {
        // A scene object named "FBHandler" becomes "FBHandlerDontDestroy", which is the name the
        // Instance getter and Awake search for.
        gameObject.name += "DontDestroy";
        _instance = this;

        DontDestroyOnLoad(this);
    }

    void Awake()
    {
        // When an instance already exists, a second object still named "FBHandler" is a duplicate.
        // It is destroyed before it can call FB.Init a second time.
        if (_instance == null)//this is to ensure the return instance is not null
        {
            InitInstance();
        }
        else if (GameObject.Find("FBHandlerDontDestroy") && name == "FBHandler")
        {
            DestroyImmediate(gameObject);//don't have to worry about the name because we won't be using it to grab the instance
            return;
        }
            

        // SetInit runs once the SDK has finished starting, and OnHideUnity is passed as the hide
        // handler.
        FB.Init(SetInit, appId, true, true, true, false, true, OnHideUnity);
    }

	void SetInit ()
	{
        // Exposed through IsFBDoneInitializing, so other code can wait on it before calling Login.
        isFBDoneInitializing = true;

        if (FB.IsLoggedIn)
        {
            // A session restored at startup must not send the chat-server login, so the flag is
            // cleared before LoginComplete starts the profile query that reads it.
            changeScene = false;
            LoginComplete();
        }
	}

    private void OnHideUnity(bool isGameShown)
    {
    }

    public void Login(bool changeScene = false)
    {
        // Stored before the request, because the flag is only read later in GetuserInfoCallBack,
        // after login and the profile query have both completed.
        this.changeScene = changeScene;
        FB.LogInWithReadPermissions("user_friends, email", LoginCallback);
    }

    void LoginCallback(FBResult result)
    {
        //if logged in, get profile pic, name
        if (FB.IsLoggedIn)
        {
            LoginComplete();
        }
        else
        {
            if(result != null)
            {
                // Errors are shown only in the title and login scenes. In any other scene a failed
                // login with a result is not reported.
                if(SceneManager.GetActiveScene().name == "Title Scene")
                {
                    TitleSceneHandler.Instance.DisplayErrorMessage("Failed to log into Facebook. FB gave this error: " + result.Error);
                }
                else if(SceneManager.GetActiveScene().name == "Login Scene")
                {
                    LoginSceneHandler.Instance.DisplayErrorMessage("Failed to log into Facebook. FB gave this error: " + result.Error);
                }
            }
            else
            {
                Debug.LogError("failed to log into FB. FB result was null");
            }
        }
    }

    void LoginComplete()
    {
        // The three requests are not chained, so their callbacks may arrive in any order.
        LoadPicture(Util.GetPictureURL("me", 256, 256), MyPictureCallback, "me");
        FB.API(myQueryString, HttpMethod.GET, GetuserInfoCallBack);

        Globals.Instance.loggedIn = true;
        // Passes DoAction's login check because FB.IsLoggedIn is already true here.
        Instance.DoAction(FBAction.GETFRIENDSINFO);
    }

    public void LogOut()
    {
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }

    public void DoAction(FBAction action)
    {
        if (FB.IsLoggedIn)
        {
            // A value outside the five cases does nothing.
            switch (action)
            {
                case FBAction.SHARE:
                    onBragClicked();
                    break;
                case FBAction.INVITE:
                    OnInviteFriends();
                    break;
                case FBAction.DETECTFRIENDS:
                    OnDetectFriends();
                    break;
                case FBAction.GETPICTURE:
                    OnGetPicture();
                    break;
                case FBAction.GETFRIENDSINFO:
                    OnGetFriendsInfo();
                    break;
            }
        }
        else
        {
            Debug.LogError("Player tried to complete an action when he/she was not logged into facebook");
        }
    }

    void MyPictureCallback(Texture texture, string id)
    {
        if (texture == null)
        {
            return;
        }

        Globals.Instance.FBPic = texture;
    }

    void FriendPictureCallback(Texture texture, string id)
    {
        if (texture == null)
        {
            return;
        }

        for (int i = 0; i < fbFriends.Count; i++)
        {
            if (fbFriends[i].ID == id)
            {
                // Only the first friend whose ID matches gets the sprite. The pivot is the
                // bottom-left corner, with 100 pixels per unit.
                Sprite newSprite = Sprite.Create((Texture2D)texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), 100);
                fbFriends[i].ProfilePic = newSprite;
                break;
            }
        }

        // Counts down but never below zero. For example, a count of 3 goes 2, 1, 0, and a count of
        // 1 drops straight to 0.
        if(friendPicAmtleft - 1 < 1)
        {
            friendPicAmtleft = 0;
        }
        else
        {
            friendPicAmtleft--;
        }
    }

    IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback, string id)
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed download hands the callback a null texture, which both picture callbacks skip.
        callback(www.error == null ? www.texture : null, id);
        // Released only after the callback has used the texture.
        www.Dispose();
    }

    IEnumerator RetryQuery(FacebookDelegate callback)
    {
        // WaitForSeconds uses scaled game time, so the retry pauses for two scaled seconds.
        yield return new WaitForSeconds(2);
        FB.API(myQueryString, HttpMethod.GET, callback);
    }

    void LoadPicture(string url, LoadPictureCallback callback, string id)
    {
        FB.API(url, HttpMethod.GET, result =>
        {
            // On an error the picture callback is never called at all, not even with null.
            if (result.Error != null)
            {
                return;
            }
            // The first reply holds JSON describing the picture, and only the URL is extracted.
            // The download then runs as a coroutine on this component.
            string imageUrl = Util.DeserializePictureURLString(result.Text);
            StartCoroutine(LoadPictureEnumerator(imageUrl, callback, id));
        });
    }
    //post to own wall
    public void VictoryPost(string winner)
    {
        // The message depends on whether the winner's name equals the player's own stored name. A
        // match posts the win text; any other name is placed in the match text.
        if (winner == Globals.Instance.myName)
        {
            FB.ShareLink(
                "http://www.game-site.example/",
                "ThePostalGame",
                "I just won a game in The Postal Game. Come Join me in playing this awesome family friendly game.",
                "http://www.game-site.example/img/bragging3.png",
                handleResult);
        }
        else
        {
            FB.ShareLink(
                "http://www.game-site.example/",
                "ThePostalGame",
                "I just played a match in The Postal Game where " + winner + " won. Come Join me in playing this awesome family friendly game.",
                "http://www.game-site.example/img/bragging3.png",
                handleResult);
        }
        
    }
    //post to own wall
    void onBragClicked()
    {
        FB.ShareLink(
            "http://www.game-site.example/",
            "ThePostalGame",
            "I am playing a family friendly game of The Postal Game. Join me!!!",
            "http://www.game-site.example/img/bragging3.png",
            handleResult);
    }

    void OnDetectFriends()
    {
        FB.API(myQueryString, HttpMethod.GET, APICallback);
    }

    void OnGetFriendsInfo()
    {
        FB.API(myQueryString, HttpMethod.GET, GetFriendsCallBack);
    }

    void OnGetPicture()
    {
        // The flag is set and never cleared here, so each instance requests the player's picture
        // this way at most once.
        if (!loadingFBPic)
        {
            LoadPicture(Util.GetPictureURL("me", 256, 256), MyPictureCallback, "me");
            loadingFBPic = true;
        }
    }

    void OnInviteFriends()
    {
        int? maxRecipients = null;
        if (FriendSelectorMax != "")
        {
            try
            {
                // A value that is not a number leaves maxRecipients null.
                maxRecipients = int.Parse(FriendSelectorMax);
            }
            catch(System.Exception)
            {
                
            }
        }
        string[] excludeIds =
            FriendSelectorExcludeIds == "" ? null : FriendSelectorExcludeIds.Split(',');

        List<object> filters = new List<object>() { "app_non_users"};

        FB.AppRequest(
            FriendSelectorMessage,
              null,
              filters,
              null,
              100,
              "",
              FriendSelectorTitle,// if null message will be shown  instead
              handleResult);
    }

    void GetInvitableCallBack(FBResult result)
    {
    }

    /// <summary>
    /// Every share and invite result goes here and is discarded.
    /// </summary>
    protected void handleResult(FBResult result)
    {
    }

    /// <summary>
    /// Retries the same query on every error, each time after a pause, until it answers.
    /// </summary>
    void APICallback(FBResult result)
    {
        //necessary, FB loags in pretty fast but the query takes awhile to retrice and stores it at this point
        if (result.Error != null)
        {
            StartCoroutine(RetryQuery(APICallback));
            return;
        }

        friends = Util.DeserializeJSONFriends(result.Text);

        if (friends != null && friends.Count > 0)
        {
            // FriendAmt ends as the list length, or 0 when the list is null or empty.
            Globals.Instance.FriendAmt = friends.Count;
        }
        else
        {
            Globals.Instance.FriendAmt = 0;
        }
    }

    void GetuserInfoCallBack(FBResult result)
    {
        string rawText = string.Empty;

        // A failed request stores nothing.
        if(result.Error != null)
        {
            rawText = result.Text;
            return;
        }

        // A missing key leaves that field as an empty string.
        Dictionary<string,object> dict = Util.Deserialize(result.Text);
        string id = "";
        string name = "";
        string email = "";
        string bday = "";

        if(dict.ContainsKey("id"))
        {
            id = dict["id"].ToString();
        }
        if(dict.ContainsKey("name"))
        {
            name = dict["name"].ToString();
        }
        if(dict.ContainsKey("email"))
        {
            email = dict["email"].ToString();
        }
        if(dict.ContainsKey("birthday"))
        {
            bday = dict["birthday"].ToString();
        }

        // The name and id go into Globals before the email check.
        Globals.Instance.myName = name;
        Globals.Instance.fbuid = id;

        myInfo.PlayerName = name;
        myInfo.ID = id;
        myInfo.Email = email;
        myInfo.Birthday = bday;

        //if there is an old email, compared it with new email from pulled from FB, 
        //see if they are different. Only send email to server to be replaced if there is a new email
        if (PlayerPrefs.HasKey(id + "lastFBEmail"))
        {
            // The stored email is kept per Facebook id. If "a@x" was stored and "b@x" arrives, the
            // new value is saved and updateEmail is set. If the same email arrives, nothing
            // changes.
            if (PlayerPrefs.GetString(id + "lastFBEmail") != email)
            {
                PlayerPrefs.SetString(id + "lastFBEmail", email);

                Globals.Instance.updateEmail = true;//update db email
            }
        }
        else
        {
            // The first time an id is seen, the email is always stored and flagged for the
            // database.
            PlayerPrefs.SetString(id + "lastFBEmail", email);
            Globals.Instance.updateEmail = true;//update db email
        }

        if(changeScene)
        {
            fbLogin = true;
            // Uses the name just written to Globals, so this call depends on the assignments above
            // it.
            ChatServerController.Instance.SendLogin(Globals.Instance.myName, id);
        } 
    }

    void GetFriendsCallBack(FBResult result)
    {
        if (result.Error != null)
        {
            // Retries after a pause, as APICallback does.
            StartCoroutine(RetryQuery(GetFriendsCallBack));
            return;
        }

        friends = Util.DeserializeJSONFriends(result.Text);
        // A reply without a friends list counts as no friends.
        if (friends == null)
        {
            friends = new List<object>();
        }
        // The list is rebuilt from scratch, so a retry or a repeated call does not duplicate
        // friends.
        fbFriends.Clear();
        // Set from the raw list length, which includes entries that the loop below skips for
        // lacking a name or an id.
        friendPicAmtleft = friends.Count;

        object name = "";
        object id = "";

        for(int i = 0; i < friends.Count; i++)
        {
            Dictionary<string, object> cur = friends[i] as Dictionary<string, object>;

            // Entries missing either "name" or "id" are skipped. For each kept entry, its picture
            // request starts at once.
            if(cur.TryGetValue("name", out name) && cur.TryGetValue("id", out id))
            {
                fbFriends.Add(new FBFriendInfo(id.ToString(), name.ToString(), null));
                LoadPicture(Util.GetPictureURL(id.ToString(), 256, 256), FriendPictureCallback, id.ToString());
            }
        }
        
        // Globals receives the same list object, so sprites that FriendPictureCallback assigns
        // later appear there too. FriendsLoaded turns true before any picture has arrived.
        Globals.Instance.FriendsInfo = fbFriends;
        Globals.Instance.FriendAmt = fbFriends.Count;
        Globals.Instance.FriendsLoaded = true;
    }

    void InviteCallBack(FBResult result)
    {
        // Both a null and an empty error count as success.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.LogError("Error inviting FB friends");
        }
        else
        {
            Debug.Log("Successfully invited fb friends");
        }
    }

    #region encapsulation
    public bool IsFBDoneInitializing
    {
        // Becomes true only in SetInit.
        get { return isFBDoneInitializing; }
        private set {}
    }

    public bool FBIsLoggedIn
    {
        // Read from the SDK on every access, so it is never stale.
        get { return FB.IsLoggedIn; }
        private set {}
    }

    public bool LoadingFBPic
    {
        get{ return loadingFBPic;}
        private set{}
    }

    public bool FBPicLoaded
    {
        // Nothing in this class sets it to true; outside code must set it.
        get { return fBPicLoaded; }
        set { fBPicLoaded = value; }
    }

    public bool FbLogin
    {
        get{ return fbLogin;}
        set{ fbLogin = value;}
    }

    public FBFriendInfo MyInfo
    {
        // Filled by GetuserInfoCallBack. It holds empty strings until the profile query succeeds.
        get { return myInfo; }
        set { myInfo = value; }
    }
    #endregion
}
