/*
 * Toggles a window between shown and hidden by firing ShowWindow or HideWindow on its Animator,
 * tracking the state in windowVisible. An inactive object is only activated, and windowVisible is
 * left unchanged.
 */
using UnityEngine;

public class ToggleWindow : MonoBehaviour
{
    private Animator windowAnimator;

    private bool windowVisible = true;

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
                windowAnimator.SetTrigger("HideWindow");
                windowVisible = false;
            }
            else
            {
                windowAnimator.SetTrigger("ShowWindow");
                windowVisible = true;
            }
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }
}
