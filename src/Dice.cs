/*
 * Turns a die with LeanTween so that a chosen or a random face ends up showing.
 */
using UnityEngine;

public class Dice : MonoBehaviour {
	public enum DiceSide {one=1, two, three, four, five, six}

	DiceSide faceUp = DiceSide.one;

	Vector3 GetDieRotation (DiceSide diceSide) {
		switch (diceSide) {
			case DiceSide.one: return new Vector3 (0, -90, 180);
			case DiceSide.two: return new Vector3 (0, 90, 90);
			case DiceSide.three: return new Vector3 (90, 0, 0);
			case DiceSide.four: return new Vector3 (-90, 0, 0);
			case DiceSide.five: return new Vector3 (0, -90, -90);
			case DiceSide.six: return new Vector3 (0, 0, 0);
			default: return new Vector3 (0, 0, 0);
		}
	}

	public DiceSide FaceUp {
		get {
			return faceUp;
		}
		set {
			faceUp = value;
			ShowFaceUp(faceUp);
		}
	}

	void ShowFaceUp (DiceSide diceSide) {
		// The added multiples of 360 degrees leave the end orientation unchanged but make the
		// 1.2-second tween spin the die several turns first.
		LeanTween.rotate(gameObject, GetDieRotation( diceSide ) + new Vector3(2880, 2160, 1440), 1.2f);
	}

	public void showRandomSide () {
		// Range with int arguments excludes the upper bound, giving 1 to 6, which match the enum
		// since one is 1; faceUp is not updated here.
		int randomSide = Random.Range (1,7);
		DiceSide rollSide = (DiceSide)randomSide;

		RandomSpin (rollSide);
	}

	void RandomSpin (DiceSide newDiceSide) {
		LeanTween.rotate(gameObject, GetDieRotation(newDiceSide) + new Vector3(1440, 2160, 2880), 1.2f);
	}
}
