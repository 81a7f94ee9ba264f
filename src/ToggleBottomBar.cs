/*
 * Fires the animator's Lower or Raise trigger for a bar, tracking isLowered so that repeated calls
 * never queue duplicate triggers.
 */
using UnityEngine;

public class ToggleBottomBar : MonoBehaviour
{

    private Animator windowAnimator;

    private bool isLowered;

    private void Awake()
    {
        windowAnimator = GetComponent<Animator>();
    }

    public void Lower()
    {
        if(!isLowered)
        {
            windowAnimator.SetTrigger("Lower");
            isLowered = true;
        }
    }

    public void Raise()
    {
        if(isLowered)
        {
            windowAnimator.SetTrigger("Raise");
            isLowered = false;
        }
    }
}
