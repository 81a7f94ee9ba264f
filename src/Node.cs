using UnityEngine;

public class Node : MonoBehaviour
{
    //The type of nodes we can have, not sure if i even use these
    public enum nodeType {EMPTY, MAILBOX, START, EXTRAPLAYER, JACKPOT};

    /// <summary>
    /// Fall speed is in units per frame, not per second, since it is subtracted from y without
    /// Time.deltaTime.
    /// </summary>
    private const float MAXFALLSPEED = 30.0f;
    private const float SPEEDINCREASE = 5.0f;
    /// <summary>
    /// One bounce: the mailbox falls, rises once, falls again, then stops.
    /// </summary>
    private const int MAXBOUNCETIMES = 1;

    //The type of this node
    public nodeType type;
    //The next node in the general direction of the board
    public Node nextNode;
    //The next node to the right
    public Node rightNode;
    //The next node to the straight
    public Node straightNode;

    //The node next to us isn't an alt node
    public Node navyNorm;
    //The node next to you is an alt node
    public Node navyAlt;

    public Node cyanNorm;
    public Node cyanAlt;

    public Node redNorm;
    public Node redAlt;

    public Node silverNorm;
    public Node silverAlt;

    //What rotation to put on the marker to get it to go straight 
    public int straightRotation;
    //The rotation to put the marker on to make it turn
    public int turnRotation;
    

    //If this node has a mailbox
    public bool hasMailbox;
    //How many markers are on this node
    public int markerAmt;
    //If the mailbox has been placed
    public bool doneFalling;

    //The mailbox to place at this node
    public GameObject mailbox;

    private float curFallSpeed;
    private int bounceTimes;
    private bool finished;
    // Update is called once per frame
    void Update()
    {
        //If this node has a mailbox and we've placed it and we're not done falling
        if (hasMailbox && mailbox && !finished)
        {
            //If it's not done falling yet do all the falling stuff
            if (!doneFalling)
            {
                //Get the mailbox's current position
                Vector3 newPos = mailbox.transform.position;

                //if the current fall speed is less than the max, then increase it
                if (curFallSpeed < MAXFALLSPEED)
                {
                    //Increase it and make sure we don't increase it past the max
                    if (curFallSpeed + SPEEDINCREASE * Time.deltaTime < MAXFALLSPEED)
                    {
                        curFallSpeed += SPEEDINCREASE * Time.deltaTime;
                    }
                    else
                    {
                        curFallSpeed = MAXFALLSPEED;
                    }
                }

                //Update the falling position
                newPos.y -= curFallSpeed;

                //If we're done falling, then round the position
                if (newPos.y < .01f)
                {
                    newPos.y = 0;
                    doneFalling = true;
                    // On the first landing bounceTimes is 0, so a bounce follows; the second
                    // landing finishes.
                    if (bounceTimes >= MAXBOUNCETIMES)
                    {
                        finished = true;
                    }
                }

                //Move the mailbox to the new position
                mailbox.transform.position = newPos;
            }

            //Otherwise, handle the bouncing
            else
            {
                //Get the mailbox's current position
                Vector3 newPos = mailbox.transform.position;
                //Move it in the direction of the bounce
                newPos.y += curFallSpeed * 0.05f;

                //If we've moved a certain amount reduce the current fall speed and fall again
                if (newPos.y > .5f)
                {
                    curFallSpeed *= 0.05f;
                    doneFalling = false;
                    bounceTimes++;
                }

                //Move the mailbox to the new position
                mailbox.transform.position = newPos;
            }
        }
    }

    //Places the mailbox on this node if there isn't a mailbox already and this is a mailbox node
    public void PlaceMailbox(Globals.turn color)
    {
        // Placing twice is ignored, so the mailbox color is fixed by the first player to place it.
        if(type == nodeType.MAILBOX && !hasMailbox)
        {
            hasMailbox = true;
            mailbox = transform.FindChild("Mailbox").gameObject;
            mailbox.GetComponent<ObjectColor>().SetMailboxColor(color);
            // Starts the mailbox 20 units up so Update can drop it onto the node.
            mailbox.transform.position = new Vector3(mailbox.transform.position.x, 20, mailbox.transform.position.z);
            mailbox.SetActive(true);
        }
    }
}
