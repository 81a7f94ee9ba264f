/*
 * Keeps this object turned to match the current camera's rotation on every frame while it is
 * active, and again just before it is shown.
 */
using UnityEngine;

public class BillBoardObject : MonoBehaviour {
	void Update () {
        if (gameObject.activeSelf)
        {
            transform.rotation = Globals.Instance.CurCam.transform.rotation;
        }
	}

    public void SetActive()
    {
        transform.rotation = Globals.Instance.CurCam.transform.rotation;
        gameObject.SetActive(true);
    }

    public void SetInactive()
    {
        gameObject.SetActive(false);
    }
}
