/*
 * Moves a GameObject or Transform to one of nine screen anchors, optionally offset by a pixel
 * amount, by turning a screen point into a world point through a camera. Each public
 * ScreenPlacement overload only fills in defaults and forwards: Vector2.zero when no offset is
 * given, Camera.main when no camera is given, and the GameObject's transform when the target is a
 * GameObject. Overloads that take a ScreenOrientation go to the five-argument DoScreenPlacement,
 * and the rest go to the four-argument one. Only the target's position is written; its rotation
 * and scale are left as they were.
 */
using System;
using UnityEngine;

/////////////////////////////////////////////////////////////////
//  Enum for where you want this empty GameObject to spawn at  //
/////////////////////////////////////////////////////////////////
public enum ScreenPosition
{
    /// <summary>
    /// The anchors form three rows by three columns. In DoScreenPlacement the x offset moves left
    /// and middle anchors rightward and right anchors leftward. The y offset moves upper and
    /// middle-row anchors downward and lower anchors upward, so at every corner a positive offset
    /// points inward.
    /// </summary>
    UpperLeft,
    UpperMiddle,
    UpperRight,
    Left,
    Middle,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight
};


/////////////////////////////////////////////////////////////////
//  Where to place a Game Object depending on the Orientation  //
//
//  NOTE:  Currently works best in orthographic mode!  The camera you use
//  must be orthographic for now.
/////////////////////////////////////////////////////////////////
public static class ScreenPlacementExtension
{
    /// <summary>
    /// GameObject overloads pass target.transform, so a placed GameObject and a placed Transform
    /// end up at the same point for the same arguments.
    /// </summary>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position)
    {
        DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
    }

    /// <summary>
    /// pixelsFromEdge is in screen pixels, not world units; the camera converts it, so the same
    /// offset covers more world space when the orthographic size grows.
    /// </summary>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    //--------------------------Allow Transforms as targets too-----------------------

    public static void ScreenPlacement(this Transform target, ScreenPosition position)
    {
        // On a Transform, target.transform returns the Transform itself, so these overloads
        // forward it unchanged.
        DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }
    //--------------------------------------------------------------------------------

    private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        // Starts at the world origin; if position holds a value outside the nine named members,
        // for example a cast integer, no case matches and the target moves to (0,0,0).
        var newPos = Vector3.zero;

        // the distance from the rendering camera to the target - needed for screenToWorld calc
        var cameraDist = -renderingCamera.transform.position.z + target.position.z;

        // ScreenToWorldPoint reads z as a distance in front of the camera; with the camera at z =
        // -10 and the target at z = 0, cameraDist is 10, which puts the result back on the
        // target's plane when the camera faces +z unrotated.
        switch(position)
        {
            case ScreenPosition.UpperLeft:
                // Screen pixels count from the bottom-left, so the top edge is Screen.height: on a
                // 1920x1080 screen with offset (20, 30) this resolves the screen point (20, 1050).
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.UpperMiddle:
                // Screen.width / 2 is integer division, so a 1081-pixel-wide screen centres at
                // 540, and a positive x offset moves right of centre.
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.UpperRight:
                // The right column subtracts the x offset, so (20, 30) on 1920x1080 gives (1900,
                // 1050), pulled inward from the top-right corner.
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.Left:
                // In the middle row a positive y offset is subtracted and moves the point below
                // the vertical centre, e.g. 1080 / 2 - 30 = 510.
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.Middle:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.Right:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.LowerLeft:
                // The lower row adds the y offset, so a positive value lifts the point above the
                // bottom edge instead of lowering it.
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.LowerMiddle:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.LowerRight:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, cameraDist));
                break;
        }
        
        // move it there
		target.transform.position = newPos;
    }//================================================================

	////////////////////////////////////////////////////////////////////////////////////////////
	//
	//////////////////// Screen Orientation Based Placement (mobility) /////////////////////////
	//
	////////////////////////////////////////////////////////////////////////////////////////////
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, ScreenOrientation screenOrientation)
    {
        // Orientation overloads mirror the ones above in the same four target and camera
        // combinations, forwarding screenOrientation as the last argument.
        DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main, screenOrientation);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera, ScreenOrientation screenOrientation)
    {
        DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera, screenOrientation);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, ScreenOrientation screenOrientation)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main, screenOrientation);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera, ScreenOrientation screenOrientation)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera, screenOrientation);
    }

    //--------------------------Allow Transforms as targets too-----------------------

    public static void ScreenPlacement(this Transform target, ScreenPosition position, ScreenOrientation screenOrientation)
    {
        DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main, screenOrientation);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera, ScreenOrientation screenOrientation)
    {
        DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera, screenOrientation);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, ScreenOrientation screenOrientation)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main, screenOrientation);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera, ScreenOrientation screenOrientation)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera, screenOrientation);
    }
    //--------------------------------------------------------------------------------

    private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera, ScreenOrientation screenOrientation)
    {
        // Same starting value as the four-argument version: an unmatched position leaves the
        // target at the world origin.
        var newPos = Vector3.zero;

        // the distance from the rendering camera to the target - needed for screenToWorld calc
        var cameraDist = -renderingCamera.transform.position.z + target.position.z;

        // Anchor arithmetic here matches the four-argument DoScreenPlacement case for case, so for
        // equal position, offset and camera both versions produce the same point; a change to one
        // anchor formula has to be made in both to keep that true.
        switch(position)
        {
            case ScreenPosition.UpperLeft:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.UpperMiddle:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.UpperRight:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.Left:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.Middle:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.Right:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, (Screen.height / 2) - pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.LowerLeft:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.LowerMiddle:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x, pixelsFromEdge.y, cameraDist));
                break;
            case ScreenPosition.LowerRight:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, cameraDist));
                break;
        }

        // move it there
		target.transform.position = newPos;
    }//================================================================


}//class-----------------------------------------------
