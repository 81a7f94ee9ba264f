using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


//This is the player class that represents a player in the game.
//It stores all the information about that player
public class Player
{
    //Player Name and color
    private string playerName = "player";
    private Globals.turn color;

    //this is a temporary parent that is actually put onto a node to make all markers on the same node orbit the center of the node without getting tangled
    private GameObject markersParent;
    private GameObject nodesParent;

    //Things we don't know what they are yet
    private GameObject sticker;

    //List of all the markers this player owns
    private List<Marker> markers = new List<Marker>();

    //Which stage the player is in, x.y.where x is the stage and y is the last thing you did to get to that stage. Everything resets when you start the next stage.
    private string stage = "1";

    private int money = 0;
    private int stationMoney = 0;
    private int points = 0;
    private int stationPoints = 0;
    private int mailboxCount;
    private bool hasMailStation;
    private bool tomStartedTour;
    private bool canBuyEarl;
    private bool hasEarl;
    private bool hasMailTruck;
    private bool placedSticker;
    private bool isAIControlled;
    private bool firstMarkerPurchase = true;
    private bool askTourMode = true;

    public void AddMailBox()
    {
        // Capped at 8 mailboxes; further calls change neither the count nor the stage.
        if (mailboxCount < 8)
        {
            mailboxCount++;
            // Goes through the Stage property so the summary text updates too.
            Stage = 1 + "." + mailboxCount;

        }
    }

    //prop to get all the player's markers
    public List<Marker> Markers
    {
        get
        {
            return markers;
        }
        set
        {
            markers = value;
        }
    }

    //prop to get the markers parents game object
    public GameObject MarkersParent
    {
        get
        {
            return markersParent;
        }
        set
        {
            markersParent = value;
        }
    }

    //prop to get the node parents game object
    public GameObject NodesParent
    {
        get
        {
            return nodesParent;
        }
        set
        {
            nodesParent = value;
        }
    }

    //prop to get the sticker game object
    public GameObject Sticker
    {
        get
        {
            return sticker;
        }
        set
        {
            sticker = value;
        }
    }

    //prop to get the player's money and to update the game to reflect a change of the player's money
    public int Money
    {
        get
        {
            return money;
        }
        // Every setter writes to the summary UI, so it needs GameHandler or TutorialHandler to
        // exist in the active scene.
        set
        {
            money = value;
            if (SceneManager.GetActiveScene().name != "Tutorial Scene")
            {
                // Summary rows are offset by one from the color index, so color 0 uses row 1.
                GameHandler.Instance.summaryMoney[(int)color + 1].text = "$" + money;
            }
            else
            {
                // The tutorial shows a single player in row 1 and omits the dollar sign.
                TutorialHandler.Instance.summaryMoney[1].text = "" + money;
            }
        }
    }

    //prop to get the player's station money and to update the stage station money
    public int StationMoney
    {
        get
        {
            return stationMoney;
        }
        set
        {
            stationMoney = value;
            if (SceneManager.GetActiveScene().name != "Tutorial Scene")
            {
                GameHandler.Instance.summaryStationMoney[(int)color + 1].text = "$" + stationMoney;
            }
            else
            {
                TutorialHandler.Instance.summaryStationMoney[1].text = "" + stationMoney;
            }
        }
    }


    //prop to get the player points and to update the game summary lines to represent a change of player points
    public int Points
    {
        get
        {
            return points;
        }
        set
        {
            points = value;
            if (SceneManager.GetActiveScene().name != "Tutorial Scene")
            {
                GameHandler.Instance.summaryPoints[(int)color + 1].text = "" + points;
            }
            else
            {
                TutorialHandler.Instance.summaryPoints[1].text = "" + points;
            }
        }
    }

    public int StationPoints
    {
        get
        {
            return stationPoints;
        }
        set
        {
            stationPoints = value;
            if (SceneManager.GetActiveScene().name != "Tutorial Scene")
            {
                // Station points text is indexed by color with no offset, unlike the summary rows,
                // and is not shown in the tutorial.
                GameHandler.Instance.stationPointsText[(int)color].text = "Station Points: " + stationPoints;
            }
        }
    }

    //prop to get the player stage and to update the game summary lines to represent a change of player stage
    public string Stage
    {
        get
        {
            return stage;
        }
        set
        {
            stage = value;
            if (SceneManager.GetActiveScene().name != "Tutorial Scene")
            {
                GameHandler.Instance.summaryStages[(int)color + 1].text = "" + stage;
            }
            else
            {
                TutorialHandler.Instance.summaryStages[1].text = "" + stage;
            }
        }
    }

    //prop to get and update the player name
    public string Name
    {
        get
        {
            return playerName;
        }
        set
        {
            playerName = value;
        }
    }

    //prop to get and update the player color
    public Globals.turn Color
    {
        get
        {
            return color;
        }
        set
        {
            color = value;
        }
    }

    public int MailboxCount
    {
        get
        {
            return mailboxCount;
        }
        // Setter does nothing; the count only changes through AddMailBox.
        private set
        {
        }
    }

    public bool FirstMarkerPurchase
    {
        get
        {
            return firstMarkerPurchase;
        }
        set
        {
            firstMarkerPurchase = value;
        }
    }

    public bool HasMailStation
    {
        get
        {
            return hasMailStation;
        }
        // Shows or hides this player's station object, so Color must be set before this and
        // "MailStation Parent" must exist in the scene.
        set
        {
            hasMailStation = value;
            GameObject stationParent = GameObject.Find("MailStation Parent");
            switch (color)
            {
                case Globals.turn.NAVY:
                    stationParent.transform.FindChild("Navy MailStation").gameObject.SetActive(value);
                    break;
                case Globals.turn.CYAN:
                    stationParent.transform.FindChild("Cyan MailStation").gameObject.SetActive(value);
                    break;
                case Globals.turn.RED:
                    stationParent.transform.FindChild("Red MailStation").gameObject.SetActive(value);
                    break;
                case Globals.turn.SILVER:
                    stationParent.transform.FindChild("Silver MailStation").gameObject.SetActive(value);
                    break;
            }
        }
    }

    public bool TomStartedTour
    {
        get
        {
            return tomStartedTour;
        }
        set
        {
            tomStartedTour = value;
        }
    }

    public bool CanBuyEarl
    {
        get
        {
            return canBuyEarl;
        }
        set
        {
            canBuyEarl = value;
        }
    }

    public bool HasEarl
    {
        get
        {
            return hasEarl;
        }
        set
        {
            hasEarl = value;
        }
    }

    public bool HasMailTruck
    {
        get
        {
            return hasMailTruck;
        }
        set
        {
            hasMailTruck = value;
        }
    }

    public bool AskTourMode
    {
        get
        {
            return askTourMode;
        }
        set
        {
            askTourMode = value;
        }
    }
    public bool PlacedSticker
    {
        get
        {
            return placedSticker;
        }
        set
        {
            placedSticker = value;
        }
    }

    public bool IsAIControlled
    {
        get
        {
            return isAIControlled;
        }

        set
        {
            isAIControlled = value;
        }
    }

    //Returns a summary of the player's game data
    public override string ToString()
    {
        string str = 
            "Name: " + playerName + 
            " color: " + color + 
            " markers: " + markers.Count + 
            " money: " + money + 
            " points: " + points + 
            "stationpoints: " + stationPoints + 
            " stage: " + stage +
            " isAIControlled: " + isAIControlled;

        return str;
    }
}
