/*
 * Plays a jackpot announcement showing the amount: the window grows from zero to full size,
 * pauses, then fades out with its money images and spinning stars before resetting itself hidden.
 * ShowJackpotAnimation sets the title and starts playback. Update drives a two-stage state machine
 * with stageDelay as the pause between stages. ResetAnimation restores the state and rerolls star
 * spins for the next call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class JackpotAniHandler : MonoBehaviour {
	
	private const float MAXSTAGEDELAY = 0.5f;
	
	private static JackpotAniHandler instance;
	
	private bool playAnimation;
	private int stage = 1;
	private float stage1Speed = 2.5f;
	private float stage2Speed = 1.5f;
	private float stageDelay = 0.0f;
	
	[SerializeField]
	private GameObject jackpotAniWindow;
	[SerializeField]
	private GameObject starsParent;
	[SerializeField]
	private GameObject moneyParent;
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Image titleBG;
	[SerializeField]
	private Image titleBGWhite;
	
	private List<RectTransform> stars = new List<RectTransform>();
	private List<Image> money = new List<Image>();
	
	private List<bool> starRight = new List<bool>();
	
	private List<int> starRotIncrease = new List<int>();
	
	private float MAXSTARROTZ = 32.0f;
	
	
	/// <summary>
	/// Looks the handler up by object name, or creates a bare one lacking the serialized references
	/// if none exists.
	/// </summary>
	public static JackpotAniHandler Instance {
		get{
			if(instance == null) {
				GameObject go = GameObject.Find("JackpotAniHandler");
				if (!go) {
					go = new GameObject("JackpotAniHandler");
					instance = go.AddComponent<JackpotAniHandler> ();
				} else {
					instance = go.GetComponent<JackpotAniHandler>();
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
			starRight.Add (System.Convert.ToBoolean(UnityEngine.Random.Range(0, 2)));
			// Each star gets a random direction and a speed of 80 to 159 degrees per second; the
			// int Range excludes 160.
			starRotIncrease.Add (UnityEngine.Random.Range(80, 160));
		}
		
		// Money images are gathered so stage 2 can fade them with the rest.
		for (int i = 0; i < moneyParent.transform.childCount; i++) {
			money.Add(moneyParent.transform.GetChild(i).GetComponent<Image>());
		}
		
		// Stage 1 grows the window from this zero scale.
		jackpotAniWindow.transform.localScale = new Vector3(0, 0, 0);
		jackpotAniWindow.SetActive (false);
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
			
			// Star spinning continues during the pause; only the stage work waits.
			if (stageDelay > 0) {
				stageDelay -= Time.deltaTime;
			} else {
				switch (stage) {
				case 1:
					//Appear
					Vector3 tempScale = jackpotAniWindow.transform.localScale;
					tempScale.x += stage1Speed * Time.deltaTime;
					tempScale.y += stage1Speed * Time.deltaTime;
					tempScale.z += stage1Speed * Time.deltaTime;
					
					
					// At 2.5 per second, full size takes about 0.4 seconds; stage 2 then waits 0.5
					// seconds.
					if (tempScale.x >= 1) {
						tempScale.x = 1;
						tempScale.y = 1;
						tempScale.z = 1;
						stage = 2;
						stageDelay = MAXSTAGEDELAY;
					}
					jackpotAniWindow.transform.localScale = tempScale;
					break;
				case 2:
					//Disappear
					float alpha = titleBG.color.a;
					alpha -= stage2Speed * Time.deltaTime;
					if (alpha <= 0) {
						ResetAnimation();
						// Sets alpha back to opaque after the reset, so the next jackpot shows
						// fully visible.
						alpha = 1;
					}
					
					for (int i = 0; i < money.Count; i++) {
						money[i].color = new Color(money[i].color.r, 
						                           money[i].color.g, 
						                           money[i].color.b, 
						                           alpha);
					}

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
	
	public void ShowJackpotAnimation (int jackpotAmt)
	{
		// Only starts playback; a call while running updates the text but does not restart the
		// stages.
		playAnimation = true;
		
		// For example, an amount of 2500 gives "$2500 Jackpot!".
		titleText.text = "$"+jackpotAmt.ToString()+" Jackpot!";

		jackpotAniWindow.SetActive (true);
	}
	
	private void ResetAnimation()
	{
		stage = 1;
		stageDelay = 0;
		
		for (int i = 0; i < stars.Count; i++) {
			stars [i].rotation = Quaternion.Euler (new Vector3(0, 0, 0));
			// Fresh random spins, so each showing looks different.
			starRight [i] = System.Convert.ToBoolean(UnityEngine.Random.Range (0, 2));
			starRotIncrease [i] = UnityEngine.Random.Range (80, 160);
		}
		
		jackpotAniWindow.transform.localScale = new Vector3(0, 0, 0);
		jackpotAniWindow.SetActive (false);
		
		playAnimation = false;
	}
} // end JackpotAniHandler
