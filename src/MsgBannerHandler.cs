/*
 * Shows a popup banner that grows from zero scale, rocks back and forth around its z axis, then
 * shrinks away, all stepped frame by frame in Update through the flags running, zoomIn, right and
 * rotAmt. DisplayMessage and DisplayDiceRoll set the text and start the sequence, restarting it
 * from zero scale if one is already running. A dice roll sets keepWindowVisible, so the banner
 * stays at full size until HideWindow clears the flag. Start must run first, because it records
 * the target scale, hides the banner and finds the Text component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;


//This script handles the message popup window that can be used to tell a player something.
public class MsgBannerHandler : MonoBehaviour
{
    /// <summary>
    /// Scale units per second added to every axis. At a deltaTime of 0.02 the step is 0.06, so a
    /// scale of 1 is reached in about 17 frames.
    /// </summary>
    private const float MAXSCALESPEED = 3.0f;
    /// <summary>
    /// Degrees per second for the rocking. A swing from 2 to -2 degrees takes about a third of a
    /// second.
    /// </summary>
    private const float MAXROTSPEED = 12.0f;
    /// <summary>
    /// Number of full right-then-left swings before the banner settles.
    /// </summary>
    private const int MAXROTAMT = 2;
    private const float MAXROTZ = 2.0f;
    private const float MINROTZ = -2.0f;

    /// <summary>
    /// Full-size scale captured in Start, used as the upper clamp while growing.
    /// </summary>
    private Vector3 startSize;
    private Quaternion startRot;
    private int rotAmt;
    private bool running;
    private bool right;
    /// <summary>
    /// True while growing and rocking, false while shrinking.
    /// </summary>
    private bool zoomIn;
    private float curRotZ;

    private Text uiText;
    /// <summary>
    /// Set only by DisplayDiceRoll, and holds the banner at full size instead of letting it shrink.
    /// </summary>
    private bool keepWindowVisible;

	// Use this for initialization
	void Start ()
    {
        startSize = transform.localScale;
        transform.localScale = new Vector3(0,0,0);
        startRot = transform.rotation;
        curRotZ = transform.rotation.z;
        rotAmt = MAXROTAMT;
        running = false;
        right = true;
        zoomIn = true;
        // The Text is reached by a fixed path, the first child of the first child of the object
        // named "Message Banner", so changing that hierarchy breaks the lookup.
        uiText = GameObject.Find("Message Banner").transform.GetChild(0).GetChild(0).GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(running)
        {
            if(zoomIn)
            {
                if(transform.localScale != startSize)
                {
                    Vector3 newSize = transform.localScale;
                    float newSpeed = MAXSCALESPEED * Time.deltaTime;
                    newSize.x += newSpeed;
                    newSize.y += newSpeed;
                    newSize.z += newSpeed;

                    // Each axis is clamped on its own, which makes the equality test above succeed
                    // once every axis has reached its full size.
                    if(newSize.x > startSize.x)
                    {
                        newSize.x = startSize.x;
                    }
                    if (newSize.y > startSize.y)
                    {
                        newSize.y = startSize.y;
                    }
                    if (newSize.z > startSize.z)
                    {
                        newSize.z = startSize.z;
                    }

                    transform.localScale = newSize;
                }
                else if(rotAmt > 0)
                {
                    if (right)
                    {
                        curRotZ += MAXROTSPEED * Time.deltaTime;

                        if (curRotZ > MAXROTZ)
                        {
                            curRotZ = MAXROTZ;
                            right = false;
                        }
                    }
                    else
                    {
                        curRotZ -= MAXROTSPEED * Time.deltaTime;

                        if (curRotZ < MINROTZ)
                        {
                            curRotZ = MINROTZ;
                            right = true;
                            // rotAmt drops only at the left extreme, so each count is one full
                            // right-then-left swing.
                            rotAmt--;
                        }
                    }
                    transform.rotation = Quaternion.Euler(new Vector3(startRot.x,startRot.y,curRotZ));
                }
                else if(curRotZ != 0)
                {
                    // After the last swing curRotZ sits at -2. This brings it back up at the same
                    // speed and ends the zoom-in phase once it passes 0.
                    curRotZ += MAXROTSPEED * Time.deltaTime;

                    if (curRotZ > 0)
                    {
                        curRotZ = 0;
                        zoomIn = false;
                    }
                    transform.rotation = Quaternion.Euler(new Vector3(startRot.x, startRot.y, curRotZ));
                }
            }
            else
            {
                // While keepWindowVisible is set the banner stays at full size, and running
                // remains true.
                if (!keepWindowVisible)
                {
                    if (transform.localScale != new Vector3(0, 0, 0))
                    {
                        Vector3 newSize = transform.localScale;
                        float newSpeed = MAXSCALESPEED * Time.deltaTime;
                        newSize.x -= newSpeed;
                        newSize.y -= newSpeed;
                        newSize.z -= newSpeed;

                        if (newSize.x < 0)
                        {
                            newSize.x = 0;
                        }
                        if (newSize.y < 0)
                        {
                            newSize.y = 0;
                        }
                        if (newSize.z < 0)
                        {
                            newSize.z = 0;
                        }

                        transform.localScale = newSize;
                    }
                    else
                    {
                        // Resets the flags so that the next message starts a fresh grow-and-rock
                        // cycle.
                        running = false;
                        zoomIn = true;
                        rotAmt = MAXROTAMT;
                    }
                }
            }
        }
	}

    //Called when you want to display a message to the player.
    public void DisplayMessage(string msg)
    {
        // Clearing the flag lets a plain message that replaces a dice roll hide itself again.
        keepWindowVisible = false;
        if (running)
        {
            // A message that arrives mid-sequence restarts the growth from zero.
            transform.localScale = new Vector3(0, 0, 0);
            zoomIn = true;
            rotAmt = MAXROTAMT;
        }
        uiText.text = msg;
        running = true;
    }

    public void DisplayDiceRoll(string msg)
    {
        if (running)
        {
            transform.localScale = new Vector3(0, 0, 0);
            zoomIn = true;
            rotAmt = MAXROTAMT;
        }
        uiText.text = msg;
        running = true;
        keepWindowVisible = true;
    }

    public void HideWindow()
    {
        // This only clears the flag. Update then shrinks the banner on later frames, once the
        // zoom-in phase has finished.
        keepWindowVisible = false;
    }
}
