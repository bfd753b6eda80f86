/*
 * A clickable tower brick. When it is clicked while placed and the controller allows pulls, it
 * reports its data to the controller and starts PullOutBrick on the manager's loader. That
 * coroutine slides the brick along its local right axis while Update interpolates the position,
 * then hands the brick to physics with a thrown velocity, plays its sound and hides it after twice
 * speachTime. SetJengaBrickData must run before a pull, because it sets both the brick type and
 * the slide speed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using DG.Tweening;

public class JengaBrick : MonoBehaviour
{

    enum BrickState
    {
        Placed,
        Moving,
        Out
    }

    private JengaBrickData jengaBrickData;

    private Sprite brickIcon;
    private BrickState state;

    private Vector3 initPosition;
    private Vector3 targetPosition;
    private float lenghtMovement;
    private float startTime;
    private float speed;
    void Start()
    {
        UpdateSprite();
    }

    void Update()
    {
        if (state == BrickState.Moving)
        {
            // Lerp clamps the ratio to 1, so the brick stops at the target. With lenghtMovement
            // 1.2 and speed 2, it arrives after 0.6 s.
            float journeyLength = (Time.time - startTime) * speed;
            float amount = journeyLength / lenghtMovement;
            transform.position = Vector3.Lerp(initPosition, targetPosition, amount);
        }
    }

    public void OnMouseDown()
    {
        if (state == BrickState.Placed)
        {
            if (GamesManager.Instance.GetCurrentGame<JengaGame>().gameController.canPullBricks)
            {
                GamesManager.Instance.GetCurrentGame<JengaGame>().gameController.BrickPulled (jengaBrickData);
                // Running the coroutine on the loader keeps it going even after this brick
                // deactivates itself.
                GamesManager.Instance.ManagerLoader.StartCoroutine(PullOutBrick());
            }
        }
    }

    IEnumerator PullOutBrick()
    {
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        Rigidbody rigid = gameObject.GetComponent<Rigidbody>();
        // Converts the collider's local x size to world length, for example size 1 at scale 0.5
        // gives 0.5.
        float movement =  collider.size.x * transform.lossyScale.x;
        // GOOD bricks slide with the collider off and physics frozen, so they pass through their
        // neighbours; other bricks stay dynamic with rotation frozen and keep colliding while they
        // slide.
        if (jengaBrickData.brickType == JengaBrickData.BrickType.GOOD)
        {
            collider.enabled = false;
            rigid.isKinematic = true;
        }
        else
        {
            rigid.freezeRotation = true;
        }
        yield return new WaitForEndOfFrame();

        startTime = Time.time;
        // Slides 20% beyond the brick's own length, so 0.5 becomes 0.6.
        lenghtMovement = movement * 1.2f;
        targetPosition = lenghtMovement * transform.right + transform.position;
        initPosition = transform.position;

        state = BrickState.Moving;
        // The wait equals the slide time that Update needs to reach the target.
        yield return new WaitForSeconds(lenghtMovement / speed);

        // Throws diagonally, halfway between the brick's right and up axes.
        Vector3 throwDirection = Vector3.Normalize(transform.right + transform.up);

        state = BrickState.Out;
        collider.enabled = true;
        rigid.isKinematic = false;
        rigid.WakeUp();
        float force = GamesManager.Instance.GetGameData<JengaGameData>().throwForce;
        // VelocityChange ignores mass, so force is added directly to the velocity.
        gameObject.GetComponent<Rigidbody>().AddForce(throwDirection * force, ForceMode.VelocityChange);

        AudioSource aSource = gameObject.GetComponent<AudioSource>();
        if (aSource)
        {
            aSource.Play();
        }

        yield return new WaitForSeconds(GamesManager.Instance.GetGameData<JengaGameData>().speachTime * 2);
        gameObject.SetActive(false);
    }
    void UpdateSprite()
    {
        SpriteRenderer spriteRenderer; 
        // Requires a child named "Item" that has a SpriteRenderer somewhere beneath it.
        spriteRenderer = transform.Find("Item").gameObject.GetComponentInChildren<SpriteRenderer>();
        if (spriteRenderer && brickIcon)
        {
            spriteRenderer.sprite = brickIcon;
        }
    }

    public void ChangeSprite(Sprite brickIcon)
    {
        this.brickIcon = brickIcon;
        UpdateSprite();
    }

    public void SetJengaBrickData(JengaBrickData jengaBrickData)
    {
        var speeds = GamesManager.Instance.GetGameData<JengaGameData>();
        this.jengaBrickData = jengaBrickData;
        // The type picks the slide speed, for example a GOOD brick slides at GoodBrickSpeed.
        speed = (jengaBrickData.brickType == JengaBrickData.BrickType.GOOD)
            ? speeds.GoodBrickSpeed
            : speeds.BadBrickSpeed;
    }
}
