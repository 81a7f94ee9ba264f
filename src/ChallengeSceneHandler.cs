using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChallengeSceneHandler : MonoBehaviour {

    /// <summary>
    /// Looks the handler up lazily by the exact GameObject name "ChallengeSceneHandler". If that
    /// object is absent, it logs and returns null.
    /// </summary>
    public static ChallengeSceneHandler Instance {
        get
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("ChallengeSceneHandler");
                if (go == null)
                {
                    Debug.Log("ERROR: The ChallengeSceneHandler was not found in this scene");
                }
                else
                {
                    instance = go.GetComponent<ChallengeSceneHandler>();
                }
            }

            return instance;
        }
        // Assignments through the property are discarded; only Awake and the getter set the
        // backing field.
        private set { }
    }
    private static ChallengeSceneHandler instance;

    [SerializeField]
    CreatePlayerList friendsListScript;
    [SerializeField]
    CreatePlayerList allPlayersScript;
    [SerializeField]
    GameObject parentGO;
    [SerializeField]
    GameObject backBtn;
    [SerializeField]
    GameObject waitingWindow;
    [SerializeField]
    GameObject waitingOKBtn;
    [SerializeField]
    GameObject challengePromptWindow;
    [SerializeField]
    Text waitingText;
    [SerializeField]
    Text TimedOutText;
    [SerializeField]
    Text TimerDescription;
    [SerializeField]
    Text timerText;
    [SerializeField]
    Text challengePromptText;
    [SerializeField]
    Text alertText;
    /// <summary>
    /// filled[0..2] tracks slot1..slot3. A slot counts as empty only through this array, not
    /// through its Name.
    /// </summary>
    bool[] filled = new bool[3];
    List<string> selectedPlayers = new List<string>();
    [SerializeField]
    ListedPlayerName slot1;
    [SerializeField]
    ListedPlayerName slot2;
    [SerializeField]
    ListedPlayerName slot3;

    bool timerActive;
    bool promptTimerActive;
    float timer;
    float promptTimer;
    [SerializeField]
    Sprite testIcon;

    bool displayingTimeoutMessage;

    void Awake()
    {
        // The first handler to wake keeps the role, and later instances do not replace it.
        if (instance == null)
            instance = this;

        ClearSlots();
    }

    void Update()
    {
        if(timerActive)
        {
            timer += Time.deltaTime;
            // The "#" format rounds and shows nothing for zero. 12.6 seconds shows "13", and under
            // half a second shows blank.
            timerText.text = timer.ToString("#");

            // An outgoing challenge or accepted match waits at most 40 seconds before the timeout
            // alert.
            if (timer >= 40)
            {
                timerActive = false;
                waitingWindow.SetActive(false);
                parentGO.SetActive(true);
                backBtn.SetActive(true);
                DisplayErrorMessage("Error. Challenge request timed out. Please try again later");
            }
        }

        if(promptTimerActive)
        {
            promptTimer += Time.deltaTime;

            // An unanswered incoming challenge closes itself after 30 seconds. Only the window is
            // hidden here.
            if(promptTimer >= 30)
            {
                promptTimer = 0;
                promptTimerActive = false;
                challengePromptWindow.SetActive(false);
            }
        }
    }

    public void ClickBack()
    {
        // Leaves for the scene named "Lobby2".
        Globals.Instance.ChangeScene ("Lobby2" ,true);
    }

    public void ClickRemove1()
    {
        slot1.Name = string.Empty;
        filled[0] = false;
    }

    public void ClickRemove2()
    {
        slot2.Name = string.Empty;
        filled[1] = false;
    }

    public void ClickRemove3()
    {
        slot3.Name = string.Empty;
        filled[2] = false;
    }

    void ClearSlots()
    {
        filled[0] = filled[1] = filled[2] = false;
    }

    /// <summary>
    /// The name goes into the first empty slot. It is ignored if it already sits in one of the
    /// other two slots, or if all three are filled.
    /// </summary>
    public void FillChallengeSlot(string newName)
    {
        if(filled[0] == false)
        {
            if(slot2.Name != newName && slot3.Name != newName)
            {
                slot1.Name = newName;
                filled[0] = true;
            }
        }
        else if(filled[1] == false)
        {
            if (slot1.Name != newName && slot3.Name != newName)
            {
                slot2.Name = newName;
                filled[1] = true;
            }
        }
        else if (filled[2] == false)
        {
            if (slot1.Name != newName && slot2.Name != newName)
            {
                slot3.Name = newName;
                filled[2] = true;
            }
        }
    }

    public void ClickChallenge()
    {
        if (filled[0] == true || filled[1] == true || filled[2] == true)
        {
            List<string> names = new List<string>();

            // Slot names carry markup around the player name, and only the text between the first
            // '>' and the next '<' is sent. Example: "<b>Abc</b>" gives i = 3, j = 5 and sends
            // "Abc". If no '<' follows, j is -2 and an empty name is added.
            if (filled[0] == true)
            {
                // Find the angled bracket that signifies the start of the name,
                // set the beginning index of the loop to i+1 to ignore match
                int i = slot1.Name.IndexOf('>') + 1;
                // Then, find the angled bracket that signifies the end of the name,
                // set the end index of the loop to j-1 to avoid match
                int j = slot1.Name.IndexOf('<', i) - 1;
                string name = string.Empty;

                for (int k = i; k <= j; ++k)
                {
                    name += slot1.Name[k];
                }

                names.Add(name);
            }
            if (filled[1] == true)
            {
                // Find the angled bracket that signifies the start of the name,
                // set the beginning index of the loop to i+1 to ignore match
                int i = slot2.Name.IndexOf('>') + 1;
                // Then, find the angled bracket that signifies the end of the name,
                // set the end index of the loop to j-1 to avoid match
                int j = slot2.Name.IndexOf('<', i) - 1;
                string name = string.Empty;

                for (int k = i; k <= j; ++k)
                {
                    name += slot2.Name[k];
                }

                names.Add(name);
            }
            if (filled[2] == true)
            {
                // Find the angled bracket that signifies the start of the name,
                // set the beginning index of the loop to i+1 to ignore match
                int i = slot3.Name.IndexOf('>') + 1;
                // Then, find the angled bracket that signifies the end of the name,
                // set the end index of the loop to j-1 to avoid match
                int j = slot3.Name.IndexOf('<', i) - 1;
                string name = string.Empty;

                for (int k = i; k <= j; ++k)
                {
                    name += slot3.Name[k];
                }

                names.Add(name);
            }

            // Send challenge info to server
            ChatServerController.Instance.ChallengePlayers(names.ToArray());
            // Switch to another page with waiting text. This page has the Back Button
            parentGO.SetActive(false);
            waitingWindow.SetActive(true);
            // Display text that says 'Waiting', then display time passed until response is received
            waitingText.gameObject.SetActive(true);
            TimedOutText.gameObject.SetActive(false);
            waitingOKBtn.gameObject.SetActive(false);
            TimerDescription.gameObject.SetActive(true);
            timerText.gameObject.SetActive(true);
            // Start counting, wait for response message
            timer = 0;
            timerText.text = "0";
            // Update counts this up and raises the timeout alert at 40 seconds.
            timerActive = true;
            // Disable Back button
            backBtn.SetActive(false);
        }
        else
        {
            // Nothing is sent when no slot is filled.
            print("no names were added");
        }

    }
    public void ClickWaitingOKBtn()
    {
        waitingWindow.SetActive(false);
        parentGO.SetActive(true);
        backBtn.SetActive(true);

        // Allows the next timeout message to be shown.
        displayingTimeoutMessage = false;
    }

    public void DisplayInviteTimeoutMessage()
    {
        // Repeated timeout notices show the message only once until the OK button resets the flag.
        if (displayingTimeoutMessage == false)
        {
            timerActive = false;
            timer = 0;
            timerText.text = "0";
            waitingWindow.SetActive(true);
            waitingText.gameObject.SetActive(false);
            TimerDescription.gameObject.SetActive(false);
            timerText.gameObject.SetActive(false);
            TimedOutText.gameObject.SetActive(true);
            waitingOKBtn.gameObject.SetActive(true);

            displayingTimeoutMessage = true;
        }
    }

    public void DisplayChallengePrompt(string challenger)
    {
        // Make window appear
        challengePromptWindow.SetActive(true);
        // Change message content to reflect challenger id
        challengePromptText.text = challenger + " challenged you to play a match. Do you accept?";
        // Start timer. 
        promptTimerActive = true;
        // A new prompt replaces the previous text and restarts the 30-second window.
        promptTimer = 0;
    }
    public void ClickAcceptChallenge()
    {
        // Disable window
        challengePromptWindow.SetActive(false);
        // Tell the server the challenge was accepted
        ChatServerController.Instance.AcceptChallenge();
        // Both clients wait for 'combination complete' message
        waitingWindow.SetActive(true);
        waitingText.gameObject.SetActive(true);
        TimerDescription.gameObject.SetActive(true);
        timerText.gameObject.SetActive(true);
        TimedOutText.gameObject.SetActive(false);
        waitingOKBtn.gameObject.SetActive(false);
        // Reset and start timer
        timer = 0;
        timerText.text = "0";
        // The 40-second limit in Update applies to the wait after accepting as well.
        timerActive = true;
    }

    public void ClickDeclineChallenge()
    {
        challengePromptWindow.SetActive(false);
    }

    public void DisplayErrorMessage(string msg)
    {
        // The alert panel is the text's grandparent, so the hierarchy must keep that depth.
        alertText.transform.parent.parent.gameObject.SetActive(true);
        alertText.text = msg;
    }

    public void ClickAlertOk()
    {
        alertText.transform.parent.parent.gameObject.SetActive(false);
    }
}
