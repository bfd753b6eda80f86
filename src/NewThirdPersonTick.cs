/*
 * Shows a right or wrong sprite, plays the matching clip when an AudioSource is present, and hides
 * the sprite after WaitTime seconds. ShowTick restarts the count on each call, so repeated calls
 * keep the tick visible. Update adds frame time while the tick is visible and calls HideTick at
 * the limit. Init sets the sprites, clips and wait time.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewThirdPersonTick : MonoBehaviour
{
    public Sprite RightSprite;
    public Sprite WrongSprite;

    public AudioClip RightClip;
    public AudioClip WrongClip;

    public float WaitTime;
    private float showedTime;
    private bool visible;

    Image image;
    AudioSource aSource;

    void Start()
    {
        image = GetComponent<Image>();
        image.enabled = false;
        aSource = GetComponent<AudioSource>();
    }

    public void Init(Sprite rightSprite, Sprite wrongSprite, float waitTime)
    {
        RightSprite = rightSprite;
        WrongSprite = wrongSprite;
        WaitTime = waitTime;
    }

    public void Init(Sprite rightSprite, Sprite wrongSprite, float waitTime, AudioClip rightClip, AudioClip wrongClip)
    {
        RightSprite = rightSprite;
        WrongSprite = wrongSprite;
        RightClip = rightClip;
        WrongClip = wrongClip;
        WaitTime = waitTime;
    }

    void Update()
    {
        if (visible)
        {
            showedTime += Time.deltaTime;

            if (showedTime >= WaitTime)
            {
                HideTick();
            }
        }
    }

    public void ShowTick(bool showRight)
    {
        showedTime = 0;
        visible = true;
        image.enabled = true;
        image.sprite = showRight ? RightSprite : WrongSprite;

        if (aSource)
        {
            // Stops any clip still playing so the new clip starts from its beginning.
            aSource.Stop();
            aSource.clip = showRight ? RightClip : WrongClip;
            aSource.Play();
        }
    }

    public void HideTick()
    {
        visible = false;
        image.enabled = false;
    }
}
