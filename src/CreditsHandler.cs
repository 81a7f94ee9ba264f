/*
 * Back-button handler that returns to "Title Scene" through Globals.ChangeScene.
 */
using UnityEngine;

public class CreditsHandler : MonoBehaviour {

	public void ClickBack()
    {
        Globals.Instance.ChangeScene("Title Scene", true);
    }
}
