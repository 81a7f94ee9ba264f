/*
 * Scrolls a banner text leftward across the screen in a loop while the banner is visible, and
 * shows or hides its window through Animator triggers; in the scene named "Game Scene" each show
 * or hide also toggles the game camera view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BannerHandler : MonoBehaviour {
	[SerializeField]
	private Text bannerText;

	Animator windowAnimator;

	private float startX;
	private float endX;
	
	[SerializeField]
	private float scrollSpeed = 1.0f;
	
	private bool visible = true;

	void Awake () {
		windowAnimator = GetComponent<Animator>();

		startX = Screen.width * 1.05f;

		// endX starts at 0, so the wrap point lies left of the screen by 0.8 of the text's
		// preferred width; for example, a 500-wide text wraps at x = -400 and jumps back to
		// startX.
		endX -= bannerText.preferredWidth * 0.8f;

		Vector3 tempPos = bannerText.gameObject.transform.position;
		tempPos.x = startX;
		bannerText.gameObject.transform.position = tempPos;
	}

	void Update () {
		if (visible) {
			Vector3 tempPos = bannerText.gameObject.transform.position;
			tempPos.x -= scrollSpeed * Time.deltaTime;
		
			if (tempPos.x <= endX) {
				tempPos.x = startX;
			}
			bannerText.gameObject.transform.position = tempPos;
		}
	}

	public void SetBannerText(string msg) {
		bannerText.text = msg;
	}

	public void ClickShowBanner() {
		windowAnimator.SetTrigger("ShowWindow");
		visible = true;

		if (SceneManager.GetActiveScene().name == "Game Scene") {
			GameHandler.Instance.ToggleCameraView();
		}
	}
	
	public void ClickHideBanner() {
		windowAnimator.SetTrigger("HideWindow");
		visible = false;

		if (SceneManager.GetActiveScene().name == "Game Scene") {
			GameHandler.Instance.ToggleCameraView();
		}
	}
} // end BannerHandler
