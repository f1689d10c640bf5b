/*
 * Holds only a shared kill speed, a static float starting at 0.
 */
using UnityEngine;

public class Trampoline : MonoBehaviour {

	public static float killspeed;
}
