using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The client's connection to one game's server (one port per game), kept across scene loads.
/// </summary>
public class GameServerController : MonoBehaviour
{
    private static GameServerController instance;

    public static GameServerController Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("GameServerControllerDontDestroy");
                if (!obj)
                {
                    obj = new GameObject("GameServerController");
                    instance = obj.AddComponent<GameServerController>();
                }
                else
                {
                    instance = obj.GetComponent<GameServerController>();
                }
            }
            return instance;
        }
        private set { }
    }

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this);
            instance = this;
            gameObject.name += "DontDestroy";
        }
        else if (GameObject.Find("GameServerControllerDontDestroy") != null && gameObject.name == "GameServerController")
        {
            DestroyImmediate(gameObject);
        }
    }

    public bool PingServer(int port) { return false; }

    public void ConnectToServer(int port, int mode, int bots) { }

    public void RollDie() { }

    public void RollDie(int first) { }

    public void TellServerMoveMarkerAmounts(List<Marker> markers, List<int> amounts) { }

    public void CheckSpotsLanded(List<Marker> markers, List<int> nodeNumbers) { }

    public void CheckMailTruckLanded(int node) { }

    public void BuyMailStation() { }

    public void BuyEarl() { }

    public void BuyMailTruck() { }

    public void StartTomTour() { }

    public void BuyExtraPlayer(string who) { }

    public void ChooseTourMode(bool grand) { }

    public void LeaveGame() { }
}
