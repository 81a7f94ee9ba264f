/*
 * Plays a one-shot reward animation. ShowPointAnimation sets the "+N" label and starts playback.
 * Update then steps through four stages: grow the window, open the lid, enlarge the points text,
 * and fade everything out, with a half-second pause between stages. The stars spin throughout,
 * each in a random direction. When the fade reaches zero, ResetAnimation returns every piece to
 * its starting state, so the next call replays from stage 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PresentHandler : MonoBehaviour
{
	#region Singleton

	private static PresentHandler instance;
	/// <summary>
	/// If no object named "PresentHandler" exists, the getter creates one with a new component. A
	/// component created this way has none of the Inspector-assigned fields set.
	/// </summary>
	public static PresentHandler Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject obj = GameObject.Find("PresentHandler");
				if (!obj)
				{
					obj = new GameObject("PresentHandler");
					instance = obj.AddComponent<PresentHandler>();
				}
				else
					instance = obj.GetComponent<PresentHandler>();
			}
			return instance;
		}
		private set { }

	}
	#endregion

	const float MAXSTAGEDELAY = 0.5f;

	private bool playAnimation = false;
	[SerializeField]
	private GameObject prizePointsWindow;
	private int pointValue;
	[SerializeField]
	private GameObject starsParent;

	[SerializeField]
	private RectTransform presentLid;

	[SerializeField]
	private Text pointsText;
	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Image presentImg;
	[SerializeField]
	private Image presentLidImg;
	[SerializeField]
	private Image titleBG;
	[SerializeField]
	private Image titleBGWhite;

	/// <summary>
	/// stage runs from 1 to 4 in order. While stageDelay is above zero it counts down and the
	/// current stage waits.
	/// </summary>
	int stage = 1;
	float stageDelay = 0f;

	float		stage1Speed = 1.5f;
	float		stage2Speed = 100f;	float		stage2MaxZ = 40f;
	float		stage3Speed = 20f;
	float		stage4Speed = 1f;
	/// <summary>
	/// In stage 3 the font grows by fontIncreaseAmt each time this timer runs out, and it grows at
	/// most once per frame. Starting from size 1 after a reset, it goes 1, 11, up to 111, then 121
	/// is clamped to 120 after 12 steps.
	/// </summary>
	float		MAXFONTINCREASETIME = 0.005f;	float		fontIncreaseTime = 0.005f;	int			fontIncreaseAmt = 10;	int			maxFontSize = 120;

	List<RectTransform> stars = new List<RectTransform>();
	List<bool> starRight = new List<bool>();
	List<int> starRotIncrease = new List<int>();
	float MAXSTARROTZ = 32f;

	void Start()
	{
		// Each child star gets one direction flag and one speed, and these lists stay
		// index-aligned with stars. Random.Range(80, 160) on integers gives 80 to 159 degrees per
		// second.
		for (int i = 0; i < starsParent.transform.childCount; ++i)
		{
			stars.Add(starsParent.transform.GetChild(i).GetComponent<RectTransform>());
			starRight.Add(Convert.ToBoolean(UnityEngine.Random.Range(0, 2)));
			starRotIncrease.Add(UnityEngine.Random.Range(80, 160));
		}
		// The window starts at zero scale and hidden, so stage 1 can grow it from nothing.
		prizePointsWindow.transform.localScale = new Vector3(0, 0, 0);
		prizePointsWindow.SetActive(false);
		pointsText.gameObject.SetActive(false);
	}

	void Update()
	{
		if (playAnimation)
		{
			// The stars spin every frame while playing, including during the pauses between
			// stages.
			for (int i = 0; i < stars.Count; ++i)
			{
				Vector3 r = stars[i].rotation.eulerAngles;
				if (starRight[i])
				{
					r.z -= starRotIncrease[i] * Time.deltaTime;
				}
				else
				{
					r.z += starRotIncrease[i] * Time.deltaTime;
				}
				stars[i].rotation = Quaternion.Euler(r);
			}
			if (stageDelay > 0f)
			{
				stageDelay -= Time.deltaTime;
			}
			else
			{
				switch (stage)
				{
					case 1:
						//Expand Prize Window
						Vector3 windowSize = prizePointsWindow.transform.localScale;
						// At 1.5 per second the window reaches full scale in about 0.67 seconds.
						// Any overshoot is clamped to exactly 1.
						windowSize.x += stage1Speed * Time.deltaTime;
						windowSize.y += stage1Speed * Time.deltaTime;
						windowSize.z += stage1Speed * Time.deltaTime;

						if (windowSize.x >= 1f)
						{
							windowSize.x = 1;
							windowSize.y = 1;
							windowSize.z = 1;
							stage = 2;
							stageDelay = MAXSTAGEDELAY;
						}
						prizePointsWindow.transform.localScale = windowSize;

						break;
					case 2:
						//Open Present
						Vector3 lidAngle = presentLid.rotation.eulerAngles;
						// At 100 degrees per second the lid reaches 40 degrees in 0.4 seconds.
						lidAngle.z += stage2Speed * Time.deltaTime;

						if (lidAngle.z >= stage2MaxZ)
						{
							lidAngle.z = stage2MaxZ;
							stage = 3;
							stageDelay = MAXSTAGEDELAY;
						}
						presentLid.rotation = Quaternion.Euler(lidAngle);
						break;
					case 3:
						//Show Points
						if (fontIncreaseTime > 0)
							fontIncreaseTime -= Time.deltaTime;
						else
						{
							// The points text first becomes visible on the first growth step.
							if (!pointsText.gameObject.activeSelf)
								pointsText.gameObject.SetActive(true);
							pointsText.fontSize += fontIncreaseAmt;
							if (pointsText.fontSize >= maxFontSize)
							{
								pointsText.fontSize = maxFontSize;
								stage = 4;
								stageDelay = MAXSTAGEDELAY;
							}
							fontIncreaseTime = MAXFONTINCREASETIME;
						}
						break;
					case 4:
						//Faded Out
						float newAlpha = presentImg.color.a;
						// The present image's alpha is the single source for every element's
						// alpha. At 1 per second the fade takes about one second from fully
						// opaque.
						newAlpha -= stage4Speed * Time.deltaTime;
						if (newAlpha <= 0f)
						{
							// The reset stops playback, and then alpha 1 is written to every
							// element, so the next showing starts fully opaque.
							ResetAnimation();
							newAlpha = 1f;
						}
						presentImg.color = new Color(presentImg.color.r, presentImg.color.g, presentImg.color.b, newAlpha);
						presentLidImg.color = new Color(presentLidImg.color.r, presentLidImg.color.g, presentLidImg.color.b, newAlpha);
						pointsText.color = new Color(pointsText.color.r, pointsText.color.g, pointsText.color.b, newAlpha);
						titleText.color = new Color(titleText.color.r, titleText.color.g, titleText.color.b, newAlpha);
						titleBG.color = new Color(titleBG.color.r, titleBG.color.g, titleBG.color.b, newAlpha);
						titleBGWhite.color = new Color(titleBGWhite.color.r, titleBGWhite.color.g, titleBGWhite.color.b, newAlpha);

						for (int i = 0; i < stars.Count; ++i)
						{
							var starCol = stars[i].GetComponent<Image>().color;
							stars[i].GetComponent<Image>().color = new Color(starCol.r, starCol.g, starCol.b, newAlpha);
						}
						break;
					default:
						break;
				}
			}
		}
	}

	/// <summary>
	/// Starts playback. If an animation is already running, only the label and value change and the
	/// current stage carries on.
	/// </summary>
	public void ShowPointAnimation(int pointsGained)
	{
		playAnimation = true;
		pointValue = pointsGained;
		pointsText.text = "+" + pointsGained.ToString();
		prizePointsWindow.SetActive(true);

	}

	/// <summary>
	/// Picks new star directions and speeds so each showing looks different. It also sets the font
	/// size to 1 so that stage 3 grows from small.
	/// </summary>
	void ResetAnimation()
	{
		stage = 1;
		pointValue = 0;
		stageDelay = 0f;

		for (int i = 0; i < stars.Count; ++i)
		{
			stars[i].rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			starRight[i] = Convert.ToBoolean(UnityEngine.Random.Range(0, 2));
			starRotIncrease[i] = UnityEngine.Random.Range(80, 160);
		}

		presentLid.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		prizePointsWindow.transform.localScale = new Vector3(0, 0, 0);
		prizePointsWindow.SetActive(false);
		pointsText.fontSize = 1;
		pointsText.gameObject.SetActive(false);
		playAnimation = false;
	}
}
