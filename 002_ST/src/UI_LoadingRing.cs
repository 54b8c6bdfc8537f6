/*
 * Empty component that marks the ring prefab UI_Loading spawns and tracks.
 */
using UnityEngine;
using ST;

public class UI_LoadingRing : MonoBehaviour
{
}
