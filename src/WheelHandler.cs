using UnityEngine;

/// <summary>
/// The handler of "PrizeWheel Scene".
/// </summary>
public class WheelHandler : MonoBehaviour
{
    public enum prizeType
    {
    }
}
