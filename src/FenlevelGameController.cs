using System.Collections;
using UnityEngine;

/// <summary>
/// The guide's figure inside a game's scene. StartAnimation plays a state of its Animator; a
/// one-off (not looping) animation is waited for until its state ends.
/// </summary>
public class FenlevelGameController : MonoBehaviour
{
    public enum FenlevelGameControllerAnimations { walking, happy_idle, spin }

    public IEnumerator StartAnimation(FenlevelGameControllerAnimations animation, bool loop)
    {
        Animator animator = GetComponentInChildren<Animator>();
        animator.Play(animation.ToString());
        if (!loop)
            yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
    }
}
