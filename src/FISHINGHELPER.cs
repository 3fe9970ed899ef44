/*
 * Get builds a new GameObject with a FishingHelper on every call.
 */
using UnityEngine;

public class FishingHelper : MonoBehaviour
{
	public static FishingHelper Get()
	{
		return new GameObject("FishingHelper").AddComponent<FishingHelper>();
	}
}
