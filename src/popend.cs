/*
 * When the animator exits this state, the parent of the animator's GameObject is deactivated.
 */
using UnityEngine;

public class popend : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.transform.parent.gameObject.SetActive(false);
    }
}
