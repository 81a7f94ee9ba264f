/*
 * Remembers the last 2D trigger the arrow entered and reports its name as the current prize, or
 * "none" before any contact. Instance finds the component on the object named "Arrow" the first
 * time it is used and caches it.
 */
using UnityEngine;

public class WheelCollisionHandler : MonoBehaviour
{
    private static WheelCollisionHandler instance;

    private GameObject curPrize;

    public static WheelCollisionHandler Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject tmp = GameObject.Find("Arrow");

                if (tmp == null)
                {
                    Debug.Log("ERROR: The WheelCollisionHandler was not found in this scene");
                }
                else
                {
                    instance = tmp.GetComponent<WheelCollisionHandler>();
                }
            }

            return WheelCollisionHandler.instance;
        }

        private set
        {

        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        curPrize = collider.gameObject;
    }

    /// <summary>
    /// Leaving a trigger does nothing, so curPrize keeps the last collider the arrow entered.
    /// </summary>
    void OnTriggerExit2D(Collider2D collider)
    {
    }

    public string GetCurPrize()
    {
        if (curPrize)
        {
            return curPrize.name;
        }
        return "none";
    }
}
