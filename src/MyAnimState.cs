/*
 * Forwards every animator state entry to Main.OnStateEnter; state exits are ignored.
 */
using UnityEngine;

public class MyAnimState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        Main.Instance.OnStateEnter(animator, stateInfo, layerIndex);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {     
    }
}
