/*
 * Runs a first-person weapon as a small state machine: each state maps to a method in fsm, and
 * Update calls the method for currentState every frame. Init must run before Go, because it adds
 * the Ready, Shoot and Fill entries, returns leftover bullets to the pool and loads velocities,
 * delay and ammunition for the current level. From Ready, the left button leads to Shoot unless
 * the camera ray hits a "Filler"-tagged object, in which case it leads to Fill; the right button
 * always leads to Fill. Shoot and Fill pace themselves through WaitTime and go back to Ready when
 * input stops or ammunition reaches its limit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class FilledShooterShootController : MonoBehaviour {

    public SolsaVo.PoolSystem pool { get; private set; }

    private GameObject filler;

    enum ShooterStates {
        Stop,
        Ready,
        Shoot,
        Fill
    }

    /// <summary>
    /// Only Stop is mapped here because a field initializer cannot reference instance methods,
    /// which is why the static Stoped is used and Init adds the rest.
    /// </summary>
    private Dictionary<ShooterStates, Action> fsm = new Dictionary<ShooterStates, Action>() { { ShooterStates.Stop, Stoped } };

    /// <summary>
    /// An enum defaults to its first member, so until Go is called the state is Stop and Update
    /// does nothing.
    /// </summary>
    private ShooterStates currentState { get; set; }

    private float downAmountOrigin;
    private float forwardAmountOrigin;

    /// <summary>
    /// One accumulator of frame time shared by Shoot and Fill, so time left over from one state
    /// carries into the next.
    /// </summary>
    private float waitedTime;

    private Image scope;

    private float bulletVelocity;
    private float fillVelocity;
    private float shootDelay;

    private int currentMunition;
    private int totalMunition;

    private TimerUI timer;

    public void Init()
    {
        // Guards repeated Init calls, since Dictionary.Add throws on a key that is already
        // present.
        if (!fsm.ContainsKey(ShooterStates.Ready))
        {
            fsm.Add(ShooterStates.Ready, Ready);
            fsm.Add(ShooterStates.Shoot, Shoot);
            fsm.Add(ShooterStates.Fill, Fill);
        }
        foreach(GameObject b in GameObject.FindGameObjectsWithTag("Bullet"))
        {
            pool.DestroyObjectPool(b);
        }
        FilledShooterGame currentGame = GamesManager.Instance.GetCurrentGame<FilledShooterGame>();
        scope = currentGame.scope;
        FilledShooterGameData gameData = GamesManager.Instance.GetGameData<FilledShooterGameData>();
        bulletVelocity = gameData.bulletVelocity;
        fillVelocity = gameData.fillVelocity;
        shootDelay = gameData.shootDelay;
        // The ammunition list is indexed by level, so currentLevel must be a valid index into it.
        totalMunition = gameData.totalMunition[gameData.currentLevel];
        currentMunition = totalMunition;
        waitedTime = 0;
        currentGame.bulletBar.Init(totalMunition, true);
        // The pool is built on the first Init only and is reused by later rounds.
        if (pool == null) pool = new SolsaVo.PoolSystem(500, currentGame.bullet);
    }

	public void Go () 
    {
        currentState = ShooterStates.Ready;
	}

    public void Stop()
    {
        currentState = ShooterStates.Stop;
    }

    // Update is called once per frame
    void Update () {
        // Throws KeyNotFoundException if Go is called before Init has added the Ready, Shoot and
        // Fill entries.
        fsm[currentState]();
	}

    static void Stoped() { }

    void Ready()
    {
        if (Input.GetMouseButton(0))
        {
            // Besides choosing the state, PointingFiller stores the hit object in filler for
            // Fill's particles and sound.
            if (!PointingFiller())
            {
                currentState = ShooterStates.Shoot;
            }
            else
            {
                currentState = ShooterStates.Fill;
            }
        }else if (Input.GetMouseButton(1))
        {
            currentState = ShooterStates.Fill;
        }
    }

    void Shoot()
    {
        // When the button is still held but ammunition is 0, this drops to Ready, and Ready sends
        // control straight back here on the next frame.
        if (Input.GetMouseButton(0) && currentMunition > 0 )
        {
            // With shootDelay 0.2 at 60 fps (about 0.0167 s per frame), a bullet leaves roughly
            // every 12 frames.
            if (!WaitTime(shootDelay))
                return;
            currentMunition--;
            GamesManager.Instance.GetCurrentGame<FilledShooterGame>().bulletBar.UpdateBar(currentMunition);
            GameObject bullet = pool.GetObject();
            bullet.transform.SetParent(GamesManager.Instance.currentGame.GetGameObj().transform, true);
            // Spawns the bullet one unit in front of the AR camera.
            bullet.transform.position = GamesManager.Instance.ManagerLoader.ARCamera.transform.position + GamesManager.Instance.ManagerLoader.ARCamera.transform.forward;
            bullet.GetComponent<Rigidbody>().drag = 0;
            bullet.GetComponent<Rigidbody>().angularDrag = 0;
            // The spread is a random direction in the world XZ plane scaled by randomAmount;
            // adding it to forward and normalizing again keeps the final speed exactly
            // bulletVelocity.
            Vector3 randomAmount = Vector3.Normalize(new Vector3(UnityEngine.Random.Range(-10f, 10f), 0f, UnityEngine.Random.Range(-10f, 10f))) * GamesManager.Instance.GetGameData<FilledShooterGameData>().randomAmount;
            bullet.GetComponent<Rigidbody>().velocity = Vector3.Normalize(GamesManager.Instance.ManagerLoader.ARCamera.transform.forward + randomAmount) * bulletVelocity;
            AudioSource shootAudio = GetComponent<AudioSource>();
            // The clip starts only when nothing is playing, so holding fire does not restart the
            // sound on every shot.
            if (shootAudio && !shootAudio.isPlaying) {
                shootAudio.clip = GamesManager.Instance.GetCurrentGame<FilledShooterGame>().shootClip;
                shootAudio.Play();
            }
        }
        else
        {
            AudioSource shootAudio = GetComponent<AudioSource>();
            if (shootAudio)
            {
                shootAudio.Stop();
            }
            currentState = ShooterStates.Ready;
        }
    }

    void Fill()
    {
        // Ammunition rises by one per fillVelocity seconds of held input, as Shoot spends it.
        if ((Input.GetMouseButton(0) || Input.GetMouseButton(1)) && currentMunition < totalMunition)
        {
            // fillVelocity is seconds per round, so 0.5 adds two rounds per second.
            if (!WaitTime(fillVelocity))
                return;
            currentMunition++;
            GamesManager.Instance.GetCurrentGame<FilledShooterGame>().bulletBar.UpdateBar(currentMunition);
            // filler is never cleared, so a right-button fill plays the effects of the last filler
            // pointed at, or none if no filler was ever hit.
            if (filler != null )
            {
                ParticleSystem fillerParticles = filler.GetComponent<ParticleSystem>();
                if (fillerParticles != null)
                    if (!fillerParticles.isPlaying)
                    {
                        fillerParticles.Play();
                    }
                AudioSource fillerAudioSource = filler.GetComponent<AudioSource>();
                if (fillerAudioSource != null)
                    if (!fillerAudioSource.isPlaying)
                    {
                        fillerAudioSource.Play();
                    }
            }
        }
        else
        {
            currentState = ShooterStates.Ready;
        }
    }

    private bool PointingFiller()
    {
        Ray ray = new Ray(GamesManager.Instance.ManagerLoader.ARCamera.transform.position, GamesManager.Instance.ManagerLoader.ARCamera.transform.forward);
        RaycastHit[] raycastHit;
        // RaycastAll does not sort hits by distance, so the first Filler in the array wins, not
        // the nearest one.
        raycastHit = Physics.RaycastAll(ray);
        foreach (RaycastHit hit in raycastHit)
        {
            if (hit.transform.gameObject.tag == "Filler")
            {
                filler = hit.transform.gameObject;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds this frame's time and reports true once the threshold is reached, resetting to 0 and
    /// dropping the overshoot; with a 0.2 threshold and 0.15 s frames it reads 0.15, then 0.30,
    /// which returns true.
    /// </summary>
    private bool WaitTime(float timeToWait)
    {
        waitedTime += Time.deltaTime;
        if (waitedTime >= timeToWait)
        {
            waitedTime = 0;
            return true;
        }
        else return false;
    }

}
