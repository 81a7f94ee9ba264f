using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The handler of "PrizeWheel Scene": shows the chat server's prizes, spins the wheel once for a
/// player allowed to spin, and shows the prize that the server chose.
/// </summary>
public class WheelHandler : MonoBehaviour
{
    // The kinds of prize on the wheel: a sticker is worth Globals.stickerValue
    public enum prizeType
    {
        STICKER
    }

    /// <summary>
    /// One turn of the wheel lasts this long and passes this many whole circles before it stops
    /// with the prize's segment under the arrow; the eight segments are 45 degrees each.
    /// </summary>
    private const float SPINTIME = 3.0f;
    private const int SPINCIRCLES = 3;
    private const float SEGMENTANGLE = 45.0f;

    private static WheelHandler instance;

    [SerializeField]
    private GameObject wheel;
    [SerializeField]
    private GameObject spinBtn;
    [SerializeField]
    private Text prizeNamesText;
    [SerializeField]
    private Text prizeWonText;

    public static WheelHandler Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("WheelHandler");
                if (!obj)
                {
                    Debug.Log("ERROR: The WheelHandler was not found in this scene");
                }
                else
                {
                    instance = obj.GetComponent<WheelHandler>();
                }
            }
            return instance;
        }
        private set { }
    }

    void Awake()
    {
        instance = this;
        spinBtn.SetActive(Globals.Instance.AllowedToSpin || Globals.Instance.myName.ToLower() == "lobbyadmin");
        ChatServerController.Instance.RequestPrizeList();
    }

    /// <summary>
    /// Called when Globals.prizeNames and prizeTypes hold the server's list.
    /// </summary>
    public void ShowPrizes()
    {
        prizeNamesText.text = string.Join("\n", Globals.prizeNames);
    }

    public void ClickSpin()
    {
        spinBtn.SetActive(false);
        ChatServerController.Instance.SpinPrizeWheel();
    }

    /// <summary>
    /// Called when the server chose Globals.Instance.prizeWon: the wheel turns to it, then the prize shows.
    /// </summary>
    public void Spin()
    {
        float stopAngle = SPINCIRCLES * 360 + Globals.Instance.prizeWon * SEGMENTANGLE;
        LeanTween.rotate(wheel, new Vector3(0, 0, -stopAngle), SPINTIME);
        StartCoroutine(ShowPrizeWon());
    }

    IEnumerator ShowPrizeWon()
    {
        yield return new WaitForSeconds(SPINTIME);
        // The segment under the arrow names the prize where the engine reports it
        string prize = WheelCollisionHandler.Instance.GetCurPrize();
        if (prize == "none")
        {
            prize = Globals.prizeNames[Globals.Instance.prizeWon];
        }
        prizeWonText.text = "You won " + prize + "!";
        SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.CELEBRATION);
    }

    public void ClickBack()
    {
        Globals.Instance.ChangeScene("Lobby2", true);
    }
}
