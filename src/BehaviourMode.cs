/*
 * Declares BehaviourMode as a PgSingleton of itself, adding no members.
 */
using UnityEngine;

public class BehaviourMode : PgSingleton<BehaviourMode> {
	



}
