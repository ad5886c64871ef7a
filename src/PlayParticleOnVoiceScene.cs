/*
 * QuickShow is a coroutine that spawns two particle bursts as children of this object, tinted with
 * the next ChoosePSColor entry at alpha 0.6. The clones stop emitting after half a second.
 */
using UnityEngine;
using System.Collections;

public class PlayParticleOnVoiceScene : MonoBehaviour {
	
	public GameObject effectobj0;
	
	public GameObject effectobj1;

	private int  EffectsControlNum;

	public Color[] ChoosePSColor;
	
	public IEnumerator QuickShow()
	{
		// The counter cycles 0 to 4, so ChoosePSColor needs five entries; after the run using
		// index 4 it reads 5 and resets here.
		if (EffectsControlNum > 4)
		{
			EffectsControlNum = 0;
		}
		
		Color CVal = ChoosePSColor[EffectsControlNum];
		
		CVal.a = 0.6f;
		
		ParticleAnimator PA0 = effectobj0.GetComponent<ParticleAnimator>();
		
		Color[] modifiedColors = PA0.colorAnimation;
		
		modifiedColors[0] = CVal;
		modifiedColors[1] = CVal;
		modifiedColors[2] = CVal;
		modifiedColors[3] = CVal;
		modifiedColors[4] = CVal;
		
		// Recolouring the template means the clone made below starts with this colour.
		PA0.colorAnimation = modifiedColors;
		
		GameObject NewEffectobj0 = Instantiate(effectobj0,transform.position,Quaternion.identity);
		
		NewEffectobj0.transform.parent = transform;
		
		NewEffectobj0.GetComponent<ParticleEmitter>().enabled = true;
		
		
		ParticleAnimator PA1 = effectobj1.GetComponent<ParticleAnimator>();
		
		Color[] modifiedColors1 = PA1.colorAnimation;
		
		modifiedColors1[0] = CVal;
		modifiedColors1[1] = CVal;
		modifiedColors1[2] = CVal;
		modifiedColors1[3] = CVal;
		modifiedColors1[4] = CVal;
		
		PA1.colorAnimation = modifiedColors1;
		
		GameObject NewEffectobj1 = Instantiate(effectobj1,transform.position,Quaternion.identity);
		
		NewEffectobj1.transform.parent = transform;
		
		NewEffectobj1.GetComponent<ParticleEmitter>().enabled = true;
		
		yield return new WaitForSeconds(0.5f);
		
		if (NewEffectobj0 != null)
		{
			NewEffectobj0.GetComponent<ParticleEmitter>().emit = false;
		}
		
		if (NewEffectobj1 != null)
		{
			NewEffectobj1.GetComponent<ParticleEmitter>().emit = false;
		}
		
		// This runs only after the wait, so calls made within half a second reuse one colour.
		EffectsControlNum++;
	}
	
}
