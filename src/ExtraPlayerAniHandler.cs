/*
 * Plays a pop-up announcement for a marker type: the window grows from zero to full size, pauses,
 * then fades out along with its spinning stars, and finally resets itself hidden.
 * ShowExtraPlayerAnimation picks the portrait and starts playback. Update advances a two-stage
 * state machine each frame, using stageDelay as a pause between stages. ResetAnimation restores
 * all state, with fresh random star spins, for the next call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ExtraPlayerAniHandler : MonoBehaviour {
	
	private const float MAXSTAGEDELAY = 0.5f;

	private static ExtraPlayerAniHandler instance;

	private bool playAnimation;
	private int stage = 1;
	/// <summary>
	/// Seconds left before the current stage acts; it is only set when stage 1 hands over to stage
	/// 2.
	/// </summary>
	private float stageDelay = 0.0f;
	
	private float stage1Speed = 2.5f;
	private float stage2Speed = 1.5f;

	[SerializeField]
	private GameObject extraPlayerAniWindow;
	[SerializeField]
	private GameObject starsParent;
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Image markerImg;
	[SerializeField]
	private Image titleBG;
	[SerializeField]
	private Image titleBGWhite;
	
	private List<RectTransform> stars = new List<RectTransform>();
	
	private List<bool> starRight = new List<bool>();

	private List<int> starRotIncrease = new List<int>();
	
	private float MAXSTARROTZ = 32.0f;

	/// <summary>
	/// Finds the handler by object name, or creates a bare one if none exists; a created one has
	/// none of the serialized references.
	/// </summary>
	public static ExtraPlayerAniHandler Instance {
		get{
			if(instance == null) {
				GameObject go = GameObject.Find("ExtraPlayerAniHandler");
				if (!go) {
					go = new GameObject("ExtraPlayerAniHandler");
					instance = go.AddComponent<ExtraPlayerAniHandler> ();
				} else {
					instance = go.GetComponent<ExtraPlayerAniHandler>();
				}
			}
			
			return instance;
		}

		private set {
			
		}
	}
	
	void Start () {
		for (int i = 0; i < starsParent.transform.childCount; i++) {
			stars.Add (starsParent.transform.GetChild(i).GetComponent<RectTransform>());
			// Each star gets a random direction and a speed of 80 to 159 degrees per second, as
			// the int Range excludes 160.
			starRight.Add (System.Convert.ToBoolean(UnityEngine.Random.Range(0, 2)));
			starRotIncrease.Add (UnityEngine.Random.Range(80, 160));
		}
		
		// Stage 1 grows the window from this zero scale.
		extraPlayerAniWindow.transform.localScale = new Vector3(0, 0, 0);
		extraPlayerAniWindow.SetActive (false);
	}
	
	void Update () {
		if (playAnimation)
		{
			for (int i = 0; i < stars.Count; i++) {
				Vector3 tempRot = stars[i].rotation.eulerAngles;

				if (starRight [i] == true) {
					tempRot.z -= starRotIncrease[i] * Time.deltaTime;
				} else {
					tempRot.z += starRotIncrease[i] * Time.deltaTime;
				}

				stars[i].rotation = Quaternion.Euler(tempRot);
			}
			
			// Stars keep spinning during the pause; only the stage work waits.
			if (stageDelay > 0) {
				stageDelay -= Time.deltaTime;
			} else {
				switch (stage) {
				case 1:
					//Appear
					Vector3 tempScale = extraPlayerAniWindow.transform.localScale;
					tempScale.x += stage1Speed * Time.deltaTime;
					tempScale.y += stage1Speed * Time.deltaTime;
					tempScale.z += stage1Speed * Time.deltaTime;
					
					
					// At 2.5 per second, full size is reached in about 0.4 seconds, and stage 2
					// starts after a 0.5-second pause.
					if (tempScale.x >= 1) {
						tempScale.x = 1;
						tempScale.y = 1;
						tempScale.z = 1;
						stage = 2;
						stageDelay = MAXSTAGEDELAY;
					}
					extraPlayerAniWindow.transform.localScale = tempScale;
					break;
				case 2:
					//Disappear
					float alpha = markerImg.color.a;
					alpha -= stage2Speed * Time.deltaTime;
					if (alpha <= 0) {
						ResetAnimation();
						// Restores opacity after the reset so the next showing starts fully
						// visible.
						alpha = 1;
					}
					
					markerImg.color = new Color(markerImg.color.r, 
					                            markerImg.color.g, 
					                            markerImg.color.b, 
					                            alpha);
					
					titleText.color = new Color(titleText.color.r, 
					                            titleText.color.g, 
					                            titleText.color.b, 
					                            alpha);
					                            
					titleBG.color = new Color(titleBG.color.r, 
					                            titleBG.color.g, 
					                            titleBG.color.b, 
					                            alpha);
					
					titleBGWhite.color = new Color(titleBGWhite.color.r, 
					                            titleBGWhite.color.g, 
					                            titleBGWhite.color.b, 
					                            alpha);

					for (int i = 0; i < stars.Count; i++) {
						Color col = stars[i].GetComponent<Image>().color;
						
						stars[i].GetComponent<Image>().color = new Color(col.r, 
																		col.g, 
																		col.b, 
																		alpha);
					}
					break;
				}
			}
		}
	}

	public void ShowExtraPlayerAnimation (Marker.markerType markerType)
	{
		// Only switches playback on; stage and scale are not reset, so a call during a running
		// animation continues it.
		playAnimation = true;

		Vector3 tempScale = markerImg.transform.localScale;

		// A marker type without a case keeps the previous sprite and scale.
		switch (markerType) {
		case Marker.markerType.DARREN:
			markerImg.sprite = Resources.Load<Sprite>("Art/DarrenWilliams");
			tempScale.x = 0.7f;
			tempScale.y = 1.4f;
			break;
		case Marker.markerType.EARL:
			markerImg.sprite = Resources.Load<Sprite>("Art/EarlDottson");
			tempScale.x = 0.7f;
			tempScale.y = 1.4f;
			break;
		case Marker.markerType.LISA:
			markerImg.sprite = Resources.Load<Sprite>("Art/LisaLove");
			tempScale.x = 0.7f;
			tempScale.y = 1.4f;
			break;
		case Marker.markerType.SANDRA:
			markerImg.sprite = Resources.Load<Sprite>("Art/SandraSanchez");
			tempScale.x = 0.8f;
			tempScale.y = 1.5f;
			break;
		case Marker.markerType.TOM:
			markerImg.sprite = Resources.Load<Sprite>("Art/TomWithLegs");
			tempScale.x = 0.8f;
			tempScale.y = 1.3f;
			break;
		}

		markerImg.transform.localScale = tempScale;

		extraPlayerAniWindow.SetActive (true);
	}
	
	private void ResetAnimation()
	{
		stage = 1;
		stageDelay = 0;
		
		for (int i = 0; i < stars.Count; i++) {
			stars [i].rotation = Quaternion.Euler (new Vector3(0, 0, 0));
			// New random spin choices each time, so successive showings differ.
			starRight [i] = System.Convert.ToBoolean(UnityEngine.Random.Range (0, 2));
			starRotIncrease [i] = UnityEngine.Random.Range (80, 160);
		}
		
		extraPlayerAniWindow.transform.localScale = new Vector3(0, 0, 0);
		extraPlayerAniWindow.SetActive (false);
		
		playAnimation = false;
	}
} // end ExtraPlayerAniHandler
