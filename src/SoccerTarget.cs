using UnityEngine;

/// <summary>
/// An obstacle that scores a bonus and the goal when the ball hits it.
/// </summary>
public class SoccerTarget : MonoBehaviour
{
	public bool Hit;
}
