using UnityEngine;

//////////////////////////////////////////////////////////////////////////////
//  Resize a GameObject by how much percentage of the screen you want it to //
//  take up when it awakes.                                                 //
//                                                                          //
// LIMITATIONS:  Works best when the object you are resizing has a mesh     //
//           renderer or collider component of some sort.  I.E. a cube      //
//////////////////////////////////////////////////////////////////////////////
public class ResizeUI : MonoBehaviour
{
    // Assuming the game object has a mesh, calculate it's default width and height scale
    // to take some amount of the screen.

    public bool updateOrthoSize = false;
    /// <summary>
    /// When false, only the scale is changed and the position is left as it is.
    /// </summary>
    public bool updatePositions = false;
    public bool lockBiggestAxis = false;

    // ScreenPosition
    public ScreenPosition screenPos;

    // What percentage of the respective screen axis away from the same axis screen edge you want the gameobject to spawn
    public float percentFromLeft = 0f;
    /// <summary>
    /// Fractions of the screen size, converted to pixels in Awake. Example: .1 on a 1920-wide
    /// screen is 192 pixels.
    /// </summary>
    public float percentFromTop = 0f;

    // What percentage of the respective axis of the screen you want this gameObject to take up
    public float widthScalePercent = 1.0f;
    public float heightScalePercent = 1.0f;

    //---------------------------------------------------------------------------------------------------
    // 385/1920 = .2 = 20% (width by height) <--- input parameters below are   expected to be out of 1.0
    // e.g. .2f for width, .4f for height <-- 20% width 40% height
    //---------------------------------------------------------------------------------------------------

    void Awake()
    {
        // Runs once in Awake, with scaling before placement. A later change in resolution or
        // orientation is not picked up. For the Right and UpperRight/LowerRight anchors,
        // percentFromLeft is measured inward from the right edge instead.
        this.transform.ScaleByScreenPct(new Vector2(widthScalePercent, heightScalePercent), lockBiggestAxis);
        if(updatePositions)
        {
            // put it where we want it given the displayed percents of axis' displayed
            this.transform.ScreenPlacement(screenPos, new Vector2(Screen.width * percentFromLeft, Screen.height * percentFromTop));
        }
    }//-------------------------------

    void Update()
    {
    }

}//class-------------------------------
