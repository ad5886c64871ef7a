/*
 * Holds the IsVisible flag that FadeInOutParticles polls to start or stop particle systems.
 */
using UnityEngine;

public class EffectSettings : MonoBehaviour {

	public bool IsVisible=true;
}
