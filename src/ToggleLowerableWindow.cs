/*
 * Shows or hides a window through animator triggers, using separate triggers for its lowered and
 * normal positions. ToggleWindowVisibility only activates an inactive object. Otherwise it flips
 * windowVisible and fires the Hide or Show trigger that matches lowered. The Lowered setter stores
 * the position and, if the window is not mid-hide, moves it to the matching idle state.
 */
using UnityEngine;

public class ToggleLowerableWindow : MonoBehaviour
{
    private Animator windowAnimator;

    private bool windowVisible = true;

    private bool lowered = false;

    private void Awake()
    {
        windowAnimator = GetComponent<Animator>();
    }

    //Toggles the visibility of the window
    public void ToggleWindowVisibility()
    {
        if (this.gameObject.activeSelf)
        {
            if (windowVisible)
            {
                if(lowered)
                {
                    windowAnimator.SetTrigger("HideLoweredWindow");
                }
                else
                {
                    windowAnimator.SetTrigger("HideWindow");
                }
                windowVisible = false;
            }
            else
            {
                if (lowered)
                {
                    windowAnimator.SetTrigger("ShowLoweredWindow");
                }
                else
                {
                    windowAnimator.SetTrigger("ShowWindow");
                }
                windowVisible = true;
            }
        }
        else
        {
            // Activating the object does not change windowVisible, so the next call treats the
            // window as visible and hides it.
            this.gameObject.SetActive(true);
        }
    }

    public bool Lowered
    {
        get
        {
            return lowered;
        }

        set
        {
            lowered = value;
            if(lowered)
            {
                // The LoweredIdle trigger is skipped while layer 0 is in any of the three
                // normal-position hide states.
                if( !windowAnimator.GetCurrentAnimatorStateInfo(0).IsName("Hide Phase") &&
                    !windowAnimator.GetCurrentAnimatorStateInfo(0).IsName("Hide Chat") &&
                    !windowAnimator.GetCurrentAnimatorStateInfo(0).IsName("Hide Cams"))
                {
                    windowAnimator.SetTrigger("LoweredIdle");
                }
            }
            else
            {
                // Likewise, Idle is skipped while layer 0 is in any of the three lowered hide
                // states.
                if( !windowAnimator.GetCurrentAnimatorStateInfo(0).IsName("Hide Phase Lower") &&
                    !windowAnimator.GetCurrentAnimatorStateInfo(0).IsName("Hide Chat Lower") &&
                    !windowAnimator.GetCurrentAnimatorStateInfo(0).IsName("Hide Cams Lower"))
                {
                    windowAnimator.SetTrigger("Idle");
                }
            }
        }
    }
}
