/*
 * Declares an empty MonoBehaviour with no fields or logic.
 */
using UnityEngine;

public class BridgeTile : MonoBehaviour
{

}
