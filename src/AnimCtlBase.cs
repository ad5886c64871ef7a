/*
 * Base animation controller whose hooks do nothing by default; the move check reports success and
 * the special-animation query reports false.
 */
using UnityEngine;

public class AnimCtlBase : MonoBehaviour {
    virtual public bool CheckAndPlayMoveAnim() {
        return true;
    }

    virtual public void PlayAnimationNext() {
    }

	virtual public void PlayIdleAnim() {
	}

    virtual public void OnHitAnimal() {
    }

    virtual public bool IsPlayingSpecialAnim() {
		return false;
	}
}
