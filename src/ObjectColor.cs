/*
 * Recolours a mailbox's "Base" mesh to match a player colour, as called from Node.PlaceMailbox.
 */
using UnityEngine;

public class ObjectColor : MonoBehaviour
{

    //Values for the color of the object
    public float r;
    public float g;
    public float b;
    public float a;

    /// <summary>
    /// Fixed RGB values for each player colour, with alpha left at its default of 1.
    /// </summary>
    private Color navyColor = new Color(0.0f, 0.0f, 0.7254902f);
    private Color cyanColor = new Color(0.4901961f, 0.9764706f, 1.0f);
    private Color redColor = new Color(0.9019608f, 0.1254902f, 0.1254902f);
    private Color silverColor = new Color(0.5137255f, 0.5372549f, 0.5882353f);

    public void SetMailboxColor(Globals.turn targetColor)
    {
        switch(targetColor)
        {
            case Globals.turn.NAVY:
                // Reading renderer.material gives this renderer its own material instance, so only
                // this mailbox changes colour. A turn value with no case leaves the colour
                // unchanged.
                transform.FindChild("Base").GetComponent<MeshRenderer>().material.color = navyColor;
                break;
            case Globals.turn.CYAN:
                transform.FindChild("Base").GetComponent<MeshRenderer>().material.color = cyanColor;
                break;
            case Globals.turn.RED:
                transform.FindChild("Base").GetComponent<MeshRenderer>().material.color = redColor;
                break;
            case Globals.turn.SILVER:
                transform.FindChild("Base").GetComponent<MeshRenderer>().material.color = silverColor;
                break;
        }
    }
}
