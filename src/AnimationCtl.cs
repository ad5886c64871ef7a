/*
 * Drives an Animator by firing named triggers. Clip names in the controller decide which movement
 * or roar trigger fires. The parameter list is cycled to fire the next animation. The attached
 * AudioSource plays with roar animations. Start caches the Animator and AudioSource, so the hooks
 * need Start to have run first.
 */
using UnityEngine;

public class AnimationCtl : AnimCtlBase {
    /// <summary>
    /// Position in the Animator's parameter list; reset to 0 on each enable so cycling starts over.
    /// </summary>
    int indexAnimatorPara = 0;
    Animator _animator;
    AudioSource _audioRoal;
    // Use this for initialization
    void OnEnable () {
		indexAnimatorPara = 0;
	}
    void Start() {
        _animator = GetComponent<Animator>();
        _audioRoal = GetComponent<AudioSource>();
    }

    bool DoMoveAnimate() {
        bool flyAnim = false;
        bool walkAnim = false;
        bool swimAnim = false;
        bool climbAnim = false;
        var anims = this._animator.runtimeAnimatorController.animationClips;
        foreach (var animClip in anims) {
            if (animClip.name == "fly") {
                flyAnim = true;
            }
            if (animClip.name == "walk") {
                walkAnim = true;
            }
            if (animClip.name == "swim") {
                swimAnim = true;
            }
            if (animClip.name == "climb") {
                climbAnim = true;
            }
        }

        //还有不同角色没有巡游动画
        bool ret = true; //为了删除搜索演员（巡游时没有找到演员，且收到搜索失败的通知），原来是false

        // Priority is fly, swim, walk, climb: a controller with both walk and fly clips fires only
        // triggerfly. False is returned only when none of the four clips exists.
        if (flyAnim) {
            _animator.SetTrigger("triggerfly");
        } else if (swimAnim) {
            _animator.SetTrigger("triggerswim");
        } else if (walkAnim) {
            _animator.SetTrigger("triggerwalk");
        } else if (climbAnim) {
            _animator.SetTrigger("triggerclimb");
        } else {
            ret = false;
        }
        return ret;
    }
    /// <summary>
    /// Does the roar. 触发吼叫动画
    /// </summary>
    void DoRoar() {
        bool roar = false;
        bool hj = false;
        var anims = this._animator.runtimeAnimatorController.animationClips;
        foreach( var animClip in anims ) {
            if ( animClip.name == "roar" ) {
                roar = true;
            }
            if (animClip.name == "hj")
            {
                hj = true;
            }
        }
        if (roar)
        {
            _animator.SetTrigger("triggerroar");
        }
        else if (hj)
        {
            _animator.SetTrigger("triggerhj");
        }

        // Sound plays only when a clip is assigned and a roar or hj clip was found.
        if (_audioRoal.clip != null)
        {
            if (roar || hj)
            {
                _audioRoal.Play();
            }
        }
    }

    /// <summary>
    /// Stops movement, then advances the index with wrap-around, skipping triggerstand. With
    /// parameters [triggerstand, triggerroar] and index 1, the index goes to 2, wraps to 0, skips
    /// triggerstand to 1 and fires triggerroar with its sound.
    /// </summary>
    void DoAnimationNext() {
        this.GetComponent<MoveCtlBase>().StopMove();
        // With no parameters there is nothing to cycle, so only the stop takes effect.
        if(_animator.parameters.Length==0) return;
        indexAnimatorPara++;
        if (indexAnimatorPara >= _animator.parameters.Length)
        {
            indexAnimatorPara = 0;
        }
        if ( _animator.parameters[indexAnimatorPara].name == "triggerstand" ) {
            indexAnimatorPara++;
        }
        if (indexAnimatorPara >= _animator.parameters.Length) {
            indexAnimatorPara = 0;
        }
        // The parameter's name is fired as a trigger whatever its declared type.
        _animator.SetTrigger(_animator.parameters[indexAnimatorPara].name);
        if (_animator.parameters[indexAnimatorPara].name == "triggerroar")
        {
            _audioRoal.Play();
        }
    }

    override public bool CheckAndPlayMoveAnim() {
        return DoMoveAnimate();
    }

    override public void PlayAnimationNext() {
        DoAnimationNext();
    }

    public override void OnHitAnimal()
    {
        DoRoar();
    }

	override public void PlayIdleAnim() {
		_animator.SetTrigger("triggerstand");
	}

}
