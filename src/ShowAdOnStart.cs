/*
 * Declares an empty component, so attaching it adds no fields or behavior.
 */
using UnityEngine;
using static GhostBuster.Model;

public class ShowAdOnStart : MonoBehaviour {

}
