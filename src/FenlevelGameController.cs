using System.Collections;
using UnityEngine;

/// <summary>
/// The guide's figure inside a game's scene. StartAnimation plays a state of its Animator; a
/// one-off (not looping) animation is waited for until its state ends. StartAudioSpeach plays its
/// speech sound for the given seconds.
/// </summary>
public class FenlevelGameController : MonoBehaviour
{
    public enum FenlevelGameControllerAnimations { walking, happy_idle, spin, silly_dancing, sit_sad, hip_hop_dancing }

    public IEnumerator StartAnimation(FenlevelGameControllerAnimations animation, bool loop)
    {
        return StartAnimation(animation.ToString(), loop);
    }

    public IEnumerator StartAnimation(string animation, bool loop)
    {
        Animator animator = GetComponentInChildren<Animator>();
        animator.Play(animation);
        if (!loop)
            yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
    }

    public IEnumerator StartAudioSpeach(float seconds)
    {
        AudioSource speech = GetComponentInChildren<AudioSource>();
        speech.Play();
        yield return new WaitForSeconds(seconds);
        speech.Stop();
    }
}
