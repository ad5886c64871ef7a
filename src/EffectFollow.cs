/*
 * Makes an effect follow a target 8 units above it with the same rotation, and stops its legacy
 * particle emitter after half a second so the particles already emitted can fade out.
 */
using UnityEngine;
using System.Collections;

public class EffectFollow : MonoBehaviour
{
	private Transform tar;
	public Transform target
	{
		get{ return tar; }
		// Setting the target moves the effect at once, so it never shows a frame at its old
		// position.
		set{ tar = value; PosFollow() ;}
	}

	public void PosFollow()
	{
		Vector3 pos = target.position;
		pos.y += 8;
		transform.position = pos;
		transform.rotation = target.rotation;
	}

	void Update()
	{
		PosFollow();
	}

	void Start()
	{
		StartCoroutine(DelayDestroy());
	}

	public IEnumerator DelayDestroy()
	{
		yield return new WaitForSeconds(0.5f);
		transform.GetComponent<ParticleEmitter>().emit = false;
	}
}
