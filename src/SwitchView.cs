/*
 * Chooses the active scene camera, and orbits the zoom-in and zoom-out game cameras around a pivot
 * so that they face one of four board sides. Awake finds every camera under "Cameras" and
 * deactivates all of them except the zoom-in camera. RotateView sets a target side (0 to 3) and a
 * direction. Update then turns both cameras each frame around the pivot's vertical axis until the
 * zoom-in camera's yaw passes that side's angle (45 + 90 × side). At that point it snaps both
 * cameras to fixed positions with a 30 degree pitch, stops, and, unless driving, asks GameHandler
 * to show the buy prompts. The camera-choice methods activate one camera and store it in
 * Globals.Instance.CurCam.
 */
using UnityEngine;

public class SwitchView : MonoBehaviour
{
    private enum camType { ZOOMIN, ZOOMOUT, TOPVIEW, MYCAM };

    private GameObject zoomInGO;
    private GameObject zoomOutGO;
    private GameObject topGO;
    private GameObject navyGO;
    private GameObject cyanGO;
    private GameObject redGO;
    private GameObject silverGO;

    private GameObject table;

    private GameObject camPivot;

    /// <summary>
    /// Set by RotateView and cleared by Update on arrival.
    /// </summary>
    public bool rotateTheView;

    /// <summary>
    /// Board side from 0 to 3, which the camera turns toward.
    /// </summary>
    public int curBoardLoc;

    /// <summary>
    /// Degrees per second, so a quarter turn takes about 1.2 seconds.
    /// </summary>
    private float moveSpeed = 75.0f;

    /// <summary>
    /// When true, arrival does not trigger the buy prompts.
    /// </summary>
    private bool driving;
    /// <summary>
    /// Direction of the current turn: false turns yaw upward, true turns it downward.
    /// </summary>
    private bool reverse;
    // Use this for initialization
    void Awake()
    {
        // Runs in Awake, so the camera fields are set before any Start call uses these methods.
        GameObject camsGO = GameObject.Find("Cameras");
        camPivot = camsGO.transform.FindChild("CamPivot").gameObject;

        zoomOutGO = camsGO.transform.FindChild("Zoom-Out Cam").gameObject;
        zoomOutGO.SetActive(false);
        zoomInGO = camsGO.transform.FindChild("Zoom-In Cam").gameObject;

        topGO = camsGO.transform.FindChild("Top Cam").gameObject;
        topGO.SetActive(false);

        navyGO = camsGO.transform.FindChild("Navy Cam").gameObject;
        navyGO.SetActive(false);

        cyanGO = camsGO.transform.FindChild("Cyan Cam").gameObject;
        cyanGO.SetActive(false);

        redGO = camsGO.transform.FindChild("Red Cam").gameObject;
        redGO.SetActive(false);

        silverGO = camsGO.transform.FindChild("Silver Cam").gameObject;
        silverGO.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (rotateTheView)
        {
            if (!reverse)
            {
                // Both cameras turn by the same angle each frame and stay aligned, so only the
                // zoom-in yaw is tested.
                zoomInGO.transform.RotateAround(camPivot.transform.position, Vector3.up, moveSpeed * Time.deltaTime);
                zoomOutGO.transform.RotateAround(camPivot.transform.position, Vector3.up, moveSpeed * Time.deltaTime);

                float zoomInRot = zoomInGO.transform.rotation.eulerAngles.y;
                float zoomOutRot = zoomOutGO.transform.rotation.eulerAngles.y;

                Vector3 zoomInPos = zoomInGO.transform.position;
                Vector3 zoomOutPos = zoomOutGO.transform.position;

                bool setPos = false;
                switch (curBoardLoc)
                {
                    case 0:
                        // The upper bound matters when turning from side 3 (315) to side 0. Before
                        // the yaw wraps past 360, a value such as 320 would otherwise already
                        // count as having arrived.
                        if (zoomInRot > 44.9f && zoomInRot < 180.0f)
                        {
                            zoomInRot = 45.0f;
                            zoomOutRot = zoomInRot;

                            zoomInPos = new Vector3(-20.0f, 10.0f, -20.0f);
                            zoomOutPos = new Vector3(-25.0f, 25.0f, -25.0f);
                            setPos = true;
                        }
                        break;
                    case 1:
                        // Coming from side 0 the yaw rises from 45 and stops once it passes 134.9.
                        if (zoomInRot > 134.9f)
                        {
                            zoomInRot = 135.0f;
                            zoomOutRot = zoomInRot;

                            zoomInPos = new Vector3(-20.0f, 10.0f, 20.0f);
                            zoomOutPos = new Vector3(-25.0f, 25.0f, 25.0f);
                            setPos = true;
                        }
                        break;
                    case 2:
                        if (zoomInRot > 224.9f)
                        {
                            zoomInRot = 225.0f;
                            zoomOutRot = zoomInRot;

                            zoomInPos = new Vector3(20.0f, 10.0f, 20.0f);
                            zoomOutPos = new Vector3(25.0f, 25.0f, 25.0f);
                            setPos = true;
                        }
                        break;
                    case 3:
                        if (zoomInRot > 314.9f)
                        {
                            zoomInRot = 315.0f;
                            zoomOutRot = zoomInRot;

                            zoomInPos = new Vector3(20.0f, 10.0f, -20.0f);
                            zoomOutPos = new Vector3(25.0f, 25.0f, -25.0f);
                            setPos = true;
                        }
                        break;
                }
                if (setPos)
                {
                    // Arrival ends the turn. Only the case for the target side is tested, so a
                    // jump of two sides sweeps past the middle side without stopping.
                    rotateTheView = false;
                    if (!driving)
                    {
                        GameHandler.Instance.DisplayBuyPrompts();
                    }
                }

                // Position and rotation are written every frame. Before arrival these are the
                // orbited values, with the pitch forced to 30 degrees and no roll.
                zoomInGO.transform.position = zoomInPos;
                zoomOutGO.transform.position = zoomOutPos;
                zoomInGO.transform.rotation = Quaternion.Euler(new Vector3(30.0f, zoomInRot, 0.0f));
                zoomOutGO.transform.rotation = Quaternion.Euler(new Vector3(30.0f, zoomOutRot, 0.0f));
            }
            else
            {
                // Both game cameras orbit together in reverse too.
                zoomInGO.transform.RotateAround(camPivot.transform.position, Vector3.up, -moveSpeed * Time.deltaTime);
                // A negative angle turns the cameras the other way, lowering yaw.
                zoomOutGO.transform.RotateAround(camPivot.transform.position, Vector3.up, -moveSpeed * Time.deltaTime);

                float zoomInRot = zoomInGO.transform.rotation.eulerAngles.y;
                float zoomOutRot = zoomOutGO.transform.rotation.eulerAngles.y;

                Vector3 zoomInPos = zoomInGO.transform.position;
                Vector3 zoomOutPos = zoomOutGO.transform.position;

                bool setPos = false;

                switch (curBoardLoc)
                {
                    case 0:
                        // Coming back from side 1 the yaw falls from 135 and stops below 45.
                        if (zoomInRot < 45.0f)
                        {
                            zoomInRot = 45.0f;
                            zoomOutRot = zoomInRot;

                            zoomInPos = new Vector3(-20.0f, 10.0f, -20.0f);
                            zoomOutPos = new Vector3(-25.0f, 25.0f, -25.0f);
                            setPos = true;
                        }
                        break;
                    case 1:
                        if (zoomInRot < 135.0f)
                        {
                            zoomInRot = 135.0f;
                            zoomOutRot = zoomInRot;

                            zoomInPos = new Vector3(-20.0f, 10.0f, 20.0f);
                            zoomOutPos = new Vector3(-25.0f, 25.0f, 25.0f);
                            setPos = true;
                        }
                        break;
                    case 2:
                        if (zoomInRot < 225.0f)
                        {
                            zoomInRot = 225.0f;
                            zoomOutRot = zoomInRot;

                            zoomInPos = new Vector3(20.0f, 10.0f, 20.0f);
                            zoomOutPos = new Vector3(25.0f, 25.0f, 25.0f);
                            setPos = true;
                        }
                        break;
                    case 3:
                        // Turning from side 0 (45) down to side 3 wraps to about 359 first. The
                        // lower bound stops the starting yaw, which is just under 45, from
                        // counting as arrival, and the turn snaps once the yaw drops below 315.
                        if (zoomInRot < 315.0f && zoomInRot > 45.0f)
                        {
                            zoomInRot = 315.0f;
                            zoomOutRot = zoomInRot;

                            zoomInPos = new Vector3(20.0f, 10.0f, -20.0f);
                            zoomOutPos = new Vector3(25.0f, 25.0f, -25.0f);
                            setPos = true;
                        }
                        break;
                }
                if (setPos)
                {
                    rotateTheView = false;
                    // The reverse flag is cleared on arrival, so the next turn defaults to
                    // forward.
                    reverse = false;
                    if (!driving)
                    {
                        GameHandler.Instance.DisplayBuyPrompts();
                    }
                }

                zoomInGO.transform.position = zoomInPos;
                zoomOutGO.transform.position = zoomOutPos;
                zoomInGO.transform.rotation = Quaternion.Euler(new Vector3(30.0f, zoomInRot, 0.0f));
                zoomOutGO.transform.rotation = Quaternion.Euler(new Vector3(30.0f, zoomOutRot, 0.0f));
            }
        }
    }

    public void ZoomInGameCam()
    {
        // Each camera-choice method enables one camera and disables the others before storing it
        // as the current camera.
        zoomInGO.SetActive(true);
        zoomOutGO.SetActive(false);
        topGO.SetActive(false);
        navyGO.SetActive(false);
        cyanGO.SetActive(false);
        redGO.SetActive(false);
        silverGO.SetActive(false);
        Globals.Instance.CurCam = zoomInGO.GetComponent<Camera>();
    }

    public void ZoomOutGameCam()
    {
        zoomOutGO.SetActive(true);
        zoomInGO.SetActive(false);
        topGO.SetActive(false);
        navyGO.SetActive(false);
        cyanGO.SetActive(false);
        redGO.SetActive(false);
        silverGO.SetActive(false);
        Globals.Instance.CurCam = zoomOutGO.GetComponent<Camera>();
    }

    public void UseTopCam()
    {
        topGO.SetActive(true);
        zoomInGO.SetActive(false);
        zoomOutGO.SetActive(false);
        navyGO.SetActive(false);
        cyanGO.SetActive(false);
        redGO.SetActive(false);
        silverGO.SetActive(false);
        Globals.Instance.CurCam = topGO.GetComponent<Camera>();
    }

    public void UseMyCam()
    {
        // The camera is picked from the local player's colour. A colour with no case leaves CurCam
        // unchanged, yet the game cameras below are still disabled.
        switch (Globals.Instance.myPlayer.Color)
        {
            case Globals.turn.NAVY:
                navyGO.SetActive(true);
                Globals.Instance.CurCam = navyGO.GetComponent<Camera>();
                break;
            case Globals.turn.CYAN:
                cyanGO.SetActive(true);
                Globals.Instance.CurCam = cyanGO.GetComponent<Camera>();
                break;
            case Globals.turn.RED:
                redGO.SetActive(true);
                Globals.Instance.CurCam = redGO.GetComponent<Camera>();
                break;
            case Globals.turn.SILVER:
                silverGO.SetActive(true);
                Globals.Instance.CurCam = silverGO.GetComponent<Camera>();
                break;
        }
        topGO.SetActive(false);
        zoomInGO.SetActive(false);
        zoomOutGO.SetActive(false);
    }

    /// <summary>
    /// Steps one side forward or backward with wraparound. For example, side 0 reversed becomes 3,
    /// and side 3 forward becomes 0.
    /// </summary>
    public void RotateView(bool reverse = false, bool isDriving = false)
    {
        rotateTheView = true;
        driving = isDriving;
        this.reverse = reverse;
        if (reverse)
        {
            curBoardLoc--;
            if (curBoardLoc < 0)
            {
                curBoardLoc = 3;
            }
        }
        else
        {
            curBoardLoc++;
            if (curBoardLoc > 3)
            {
                curBoardLoc = 0;
            }
        }

        Debug.Log("****Marker says to rotate reverse: " + reverse + " driving: " + isDriving + " boardLoc: " + curBoardLoc);
    }

    /// <summary>
    /// Jumps to the given side and chooses the direction. Going from side 3 to side 0 is treated as
    /// forward, and from side 0 to side 3 as reverse, so the short wrap is taken. From side 1 to
    /// side 0 the turn is reverse, and from side 0 to side 2 it is forward through side 1. Because
    /// driving is false, arrival always shows the buy prompts.
    /// </summary>
    public void RotateView(int board)
    {
        Debug.Log("****Server says to rotate to: " + board);
        rotateTheView = true;
        driving = false;
        int old = curBoardLoc;
        curBoardLoc = board;

        if (curBoardLoc < old)
        {
            if (curBoardLoc == 0 && old == 3)
            {
                reverse = false;
            }
            else
            {
                reverse = true;
            }
        }
        else
        {
            if (curBoardLoc == 3 && old == 0)
            {
                reverse = true;
            }
            else
            {
                reverse = false;
            }
        }
    }
}
