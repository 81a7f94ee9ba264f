using UnityEngine;

///////////////////////////////////////////////////////////////////////////
//   Scale this game object some percentage of the screen size           //
//                 No shrink, just pure scale                            //
///////////////////////////////////////////////////////////////////////////
public static class ScaleExtension
{
    //---------------------------------------------------------------------------------------------------
    // 385/1920 = .2 = 20% (width by height) <--- input parameters below are   expected to be out of 1.0
    // e.g. .2f for width, .4f for height <-- 20% width 40% height

    // Assuming the game object has a mesh, calculate it's default width and height scale
    // to take some amount of the screen.  
    public static void ScaleByScreenPct(this Transform target, Vector2 scalePctOfScreen, bool lockBiggestAxis = false)
    {
        // Check if we have valid inputs
        DoAllSanityChecks(ref scalePctOfScreen);

        // Calc width and height based off of main camera (default)
		float width = Vector3.Distance(Camera.main.ViewportToWorldPoint(new Vector3(0,0,0)), Camera.main.ViewportToWorldPoint(new Vector3(scalePctOfScreen.x, 0, 0)));
		// Both lengths are world-space distances from the viewport origin to the requested
		// fraction of it. With an orthographic camera of size 5 at 16:9, the view is 10 units tall
		// and about 17.78 wide, so (.2, .4) gives a width of about 3.56 and a height of 4.
		float height = Vector3.Distance(Camera.main.ViewportToWorldPoint(new Vector3(0,0,0)), Camera.main.ViewportToWorldPoint(new Vector3(0, scalePctOfScreen.y, 0)));

        // Stays zero when the object has no Renderer, BoxCollider or SphereCollider, and the .1
        // fallback below then applies.
        Vector3 size = Vector3.zero;
        // if we have a mesh renderer, we can figure out how much to scale it by
        if(target.GetComponent<Renderer>())
        {
            // World bounds already include the current localScale. That is why the formula below
            // multiplies by the current scale and divides by this size.
            size = target.GetComponent<Renderer>().bounds.size;
        }
        else //see if we have a box collider
        {
            var boxCollider = target.gameObject.GetComponent<BoxCollider>();
            if(boxCollider)
            {
                size = boxCollider.bounds.size;
            }
            else // see if we have a sphere collider instead
            {
                var sphereCollider = target.gameObject.GetComponent<SphereCollider>();
                if(sphereCollider)
                {
                    size = sphereCollider.bounds.size;
                }
            }
        }

        if(size.x == 0)
        {
            size.x = .1f;
        }
        if(size.y == 0)
        {
            size.y = .1f;
        }

        Vector3 scale = target.localScale;
        // Example: bounds 2 wide at scale 1 with a target of 3.56 gives a scale of 1.78, so the
        // new bounds come out 3.56 wide.
        scale.x = (width * scale.x) / size.x;                 // (target width) * (current) scale divided by default scale
        scale.y = (height * scale.y) / size.y;                      // (target height) * (current scale) divided by default scale

        // All three axes take the larger of x and y. Proportions are kept and both requested
        // percentages are met or exceeded. Without the lock, z keeps its current value.
        if(lockBiggestAxis)
        {
            if(scale.x > scale.y)
            {
                scale.y = scale.x;
                scale.z = scale.x;
            }
            else if (scale.y > scale.x)
            {
                scale.x = scale.y;
                scale.z = scale.y;
            }
            else
            {
                // The axes are already equal, so only z needs to follow.
                scale.z = scale.y;
            }
        }

        target.localScale = scale;
    }//-----------------------------------------------------

    // Calc width and height based off of a camera we provide
    public static void ScaleByScreenPct(this Transform target, Vector2 scalePctOfScreen, Camera cam, bool lockBiggestAxis = false)
    {
        // Check if we have valid inputs
        DoAllSanityChecks(ref scalePctOfScreen);

        // Calc width and height based off of a custom camera
		float width = Vector3.Distance(cam.ViewportToWorldPoint(new Vector3(0,0,0)), cam.ViewportToWorldPoint(new Vector3(scalePctOfScreen.x, 0, 0)));
		float height = Vector3.Distance(cam.ViewportToWorldPoint(new Vector3(0,0,0)), cam.ViewportToWorldPoint(new Vector3(0, scalePctOfScreen.y, 0)));

        // This overload needs a Renderer on the target. It has no collider lookup and no zero-size
        // substitution.
        Vector3 size = target.GetComponent<Renderer>().bounds.size;

        Vector3 scale = target.localScale;
        scale.x = (width * scale.x) / size.x;                 // (target width) * (current) scale divided by default scale
        scale.y = (height * scale.y) / size.y;                      // (target height) * (current scale) divided by default scale

        if(lockBiggestAxis)
        {
            if(scale.x > scale.y)
            {
                scale.y = scale.x;
                scale.z = scale.x;
            }
            else if (scale.y > scale.x)
            {
                scale.x = scale.y;
                scale.z = scale.y;
            }
            else
            {
                scale.z = scale.y;
            }
        }

        target.localScale = scale;
    }//-----------------------------------------------------

    // And by custom renderer too, provide a custom camera AND a custom renderer to base the game object's scale dimensions off of
    public static void ScaleByScreenPct(this Transform target, Renderer renderer, Vector2 scalePctOfScreen, Camera cam, bool lockBiggestAxis = false)
    {
        // Check if we have valid inputs
        DoAllSanityChecks(ref scalePctOfScreen);

        // Calc width and height based off of a custom camera
		float width = Vector3.Distance(cam.ViewportToWorldPoint(new Vector3(0,0,0)), cam.ViewportToWorldPoint(new Vector3(scalePctOfScreen.x, 0, 0)));
		float height = Vector3.Distance(cam.ViewportToWorldPoint(new Vector3(0,0,0)), cam.ViewportToWorldPoint(new Vector3(0, scalePctOfScreen.y, 0)));

        // The ratio is applied to the target's own localScale. The result hits the requested size
        // only when this renderer's bounds grow with the target's scale.
        Vector3 size = renderer.bounds.size;

        Vector3 scale = target.localScale;
        scale.x = (width * scale.x) / size.x;                 // (target width) * (current) scale divided by default scale
        scale.y = (height * scale.y) / size.y;                      // (target height) * (current scale) divided by default scale

        if(lockBiggestAxis)
        {
            if(scale.x > scale.y)
            {
                scale.y = scale.x;
                scale.z = scale.x;
            }
            else if (scale.y > scale.x)
            {
                scale.x = scale.y;
                scale.z = scale.y;
            }
            else
            {
                scale.z = scale.y;
            }
        }

        target.localScale = scale;
    }//-----------------------------------------------------

    // Calc width or height scaling based off of the given screen orientation
    // ScreenOrientation.Portrait will scale width scale off of 'scalePctOfScreen.x' and height scale off of 'scalePctOfScreen.y',
    // any other orientation swaps them. If you needed to maintain some scaling knowledge about your GameObject like width/height
    // ratios when rotating your device, you would set up your O.y and O.x values to how you want your GameObject to scale after rotating.
    public static void ScaleByScreenPct(this Transform target, Vector2 scalePctOfScreen, ScreenOrientation orientationToScaleBy, bool lockBiggestAxis = false)
    {
        // Check if we have valid inputs
        DoAllSanityChecks(ref scalePctOfScreen);

        // For any orientation other than Portrait, x and y trade roles. In landscape, (.2, .4)
        // takes the width from 40% of the viewport height and the height from 20% of the viewport
        // width.
        float width = 0;
        float height = 0;

        // Calc width and height based off of main camera (default)
        if(orientationToScaleBy == ScreenOrientation.Portrait)
        {
    		width = Vector3.Distance(Camera.main.ViewportToWorldPoint(new Vector3(0,0,0)), Camera.main.ViewportToWorldPoint(new Vector3(scalePctOfScreen.x, 0, 0)));
    		height = Vector3.Distance(Camera.main.ViewportToWorldPoint(new Vector3(0,0,0)), Camera.main.ViewportToWorldPoint(new Vector3(0, scalePctOfScreen.y, 0)));
        }
        else
        {
            height = Vector3.Distance(Camera.main.ViewportToWorldPoint(new Vector3(0,0,0)), Camera.main.ViewportToWorldPoint(new Vector3(scalePctOfScreen.x, 0, 0)));
            width = Vector3.Distance(Camera.main.ViewportToWorldPoint(new Vector3(0,0,0)), Camera.main.ViewportToWorldPoint(new Vector3(0, scalePctOfScreen.y, 0)));
        }

        Vector3 size = Vector3.zero;
        // if we have a mesh renderer, we can figure out how much to scale it by
        if(target.GetComponent<Renderer>())
        {
            size = target.GetComponent<Renderer>().bounds.size;
        }
        else //see if we have a box collider
        {
            var boxCollider = target.gameObject.GetComponent<BoxCollider>();
            if(boxCollider)
            {
                size = boxCollider.bounds.size;
            }
            else // see if we have a sphere collider instead
            {
                var sphereCollider = target.gameObject.GetComponent<SphereCollider>();
                if(sphereCollider)
                {
                    size = sphereCollider.bounds.size;
                }
            }
        }

        if(size.x == 0)
        {
            size.x = .1f;
        }
        if(size.y == 0)
        {
            size.y = .1f;
        }

        Vector3 scale = target.localScale;
        scale.x = (width * scale.x) / size.x;                 // (target width) * (current) scale divided by default scale
        scale.y = (height * scale.y) / size.y;                      // (target height) * (current scale) divided by default scale

        if(lockBiggestAxis)
        {
            if(scale.x > scale.y)
            {
                scale.y = scale.x;
                scale.z = scale.x;
            }
            else if (scale.y > scale.x)
            {
                scale.x = scale.y;
                scale.z = scale.y;
            }
            else
            {
                scale.z = scale.y;
            }
        }

        target.localScale = scale;
    }

    // Calc width or height scaling based off of the given screen orientation.  Allow the user to supply their own camera
    // ScreenOrientation.Portrait will scale width scale off of 'scalePctOfScreen.x' and height scale off of 'scalePctOfScreen.y',
    // any other orientation swaps them. If you needed to maintain some scaling knowledge about your GameObject like width/height
    // ratios when rotating your device, you would set up your O.y and O.x values to how you want your GameObject to scale after rotating.
    public static void ScaleByScreenPct(this Transform target, Vector2 scalePctOfScreen, Camera cam, ScreenOrientation orientationToScaleBy, bool lockBiggestAxis = false)
    {
        // Check if we have valid inputs
        DoAllSanityChecks(ref scalePctOfScreen);

        float width = 0;
        float height = 0;

        // Calc width and height based off of a custom camera
        if(orientationToScaleBy == ScreenOrientation.Portrait)
        {
    		width = Vector3.Distance(cam.ViewportToWorldPoint(new Vector3(0,0,0)), cam.ViewportToWorldPoint(new Vector3(scalePctOfScreen.x, 0, 0)));
    		height = Vector3.Distance(cam.ViewportToWorldPoint(new Vector3(0,0,0)), cam.ViewportToWorldPoint(new Vector3(0, scalePctOfScreen.y, 0)));
        }
        else
        {
            height = Vector3.Distance(cam.ViewportToWorldPoint(new Vector3(0,0,0)), cam.ViewportToWorldPoint(new Vector3(scalePctOfScreen.x, 0, 0)));
            width = Vector3.Distance(cam.ViewportToWorldPoint(new Vector3(0,0,0)), cam.ViewportToWorldPoint(new Vector3(0, scalePctOfScreen.y, 0)));
        }

        // Like the other camera overload, this needs a Renderer and does no zero-size
        // substitution.
        Vector3 size = target.GetComponent<Renderer>().bounds.size;

        Vector3 scale = target.localScale;
        scale.x = (width * scale.x) / size.x;                 // (target width) * (current) scale divided by default scale
        scale.y = (height * scale.y) / size.y;                      // (target height) * (current scale) divided by default scale

        if(lockBiggestAxis)
        {
            if(scale.x > scale.y)
            {
                scale.y = scale.x;
                scale.z = scale.x;
            }
            else if (scale.y > scale.x)
            {
                scale.x = scale.y;
                scale.z = scale.y;
            }
            else
            {
                scale.z = scale.y;
            }
        }

        target.localScale = scale;
    }

	/// <summary>
	/// Negative fractions are mirrored to positive. Zero stays zero, which yields a zero distance
	/// and so a zero scale on that axis.
	/// </summary>
	private static void DoAllSanityChecks(ref Vector2 scalePctOfScreen)
	{
        if(scalePctOfScreen.x <= 0)
        {
            scalePctOfScreen.x *= -1;
        }
        if(scalePctOfScreen.y <= 0)
        {
            scalePctOfScreen.y *= -1;
        }

	}//------------------------------------------------------------

}//class ---------------------------------------------------------
