/*
 * Behaviour with an empty Start, so it adds no logic at runtime.
 */
using UnityEngine;
using GhostBuster;

public class GlobalPrefab : MonoBehaviour
{
	void Start () {
    }
}
