/*
 * Handles firing with a small state machine of ready, shooting, reloading and empty. Init copies
 * the reload time, bullet speed, the current level's bullet prefab and the scope image. After
 * that, each Update advances the reload timer, fires on a left mouse press when ready, and redraws
 * the scope fill and tint from amountFilled. A shot spawns a bullet at the AR camera and reports
 * it to NewBasketController. It then moves to reloading or, when CanShoot returns false, to empty,
 * which only NextLevel or Init leave.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewBasketShootController : MonoBehaviour
{
    enum shootState
    {
        shooting, ready, reloading, empty
    }

    shootState miState;

    float reloadTime;
    float bulletVelocity;
    float timeToReload;

    GameObject bullet;

    Image scope;

    /// <summary>
    /// Fraction of the reload completed, drawn as both the scope's fill and its tint.
    /// </summary>
    float amountFilled;

    /// <summary>
    /// While true, Update returns at once, so firing, reload progress and scope redraws all pause.
    /// </summary>
    bool Stoped;

    bool Initialized;

    public void Init()
    {
        NewBasketGameData basketData = GamesManager.Instance.GetGameData<NewBasketGameData>();

        bulletVelocity = basketData.bulletVelocity;

        reloadTime = basketData.reloadTime;
        timeToReload = 0;
        miState = shootState.ready;

        amountFilled = 1;

        bullet = GamesManager.Instance.GetCurrentGame<NewBasketGame>().bullets[basketData.currentLevel];

        scope = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("ShooterUI/Scope").GetComponent<Image>();

        Stoped = false;

        Initialized = true;
    }

    public void Stop(bool stop)
    {
        Stoped = stop;
    }

    void Update()
    {
        if (!Initialized || Stoped)
            return;

        // Reload runs before the click check, so a click on the frame the reload completes already
        // fires.
        if (miState == shootState.reloading)
        {
            Reload();
        }

        if (Input.GetMouseButtonDown(0))
        {
            tryShoot();
        }

        UpdateScope();
    }

    void tryShoot()
    {
        if (miState == shootState.ready)
        {
            // The shooting state lasts only for this call, because Shoot sets reloading or empty
            // before it returns.
            ChangeState(shootState.shooting);
            Shoot();
            GamesManager.Instance.GetCurrentGame<NewBasketGame>().gameController.Shoot();
        }
        else
        {
            Debug.Log("Wrong sound");
        }
    }

    public void NextLevel()
    {
        Stop(false);
        miState = shootState.ready;
        amountFilled = 1;
    }

    void Shoot()
    {
        timeToReload = 0;

        GameObject currentBullet = Instantiate<GameObject>(bullet);
        // Parenting with worldPositionStays true and then setting the world position puts the
        // bullet at the camera whatever the scene's transform is. Zero drag keeps the launch speed
        // from decaying; for example, a bulletVelocity of 8 gives 8 units per second along the
        // camera's forward direction.
        currentBullet.transform.SetParent(GamesManager.Instance.GetCurrentGame<NewBasketGame>().gameController.currentGameScene.transform, true);
        currentBullet.transform.position = GamesManager.Instance.ManagerLoader.ARCamera.transform.position;
        currentBullet.GetComponent<Rigidbody>().drag = 0;
        currentBullet.GetComponent<Rigidbody>().angularDrag = 0;
        currentBullet.GetComponent<Rigidbody>().velocity = GamesManager.Instance.ManagerLoader.ARCamera.transform.forward * bulletVelocity;
        currentBullet.GetComponent<Rigidbody>().AddTorque(
            4, 10, 20);

        AudioSource shootAS = this.GetComponent<AudioSource>();

        shootAS.clip = GamesManager.Instance.GetCurrentGame<NewBasketGame>().shootClip;
        shootAS.Play();
        
        // CanShoot is queried here, before tryShoot calls gameController.Shoot for this shot. A
        // false result leaves the controller in empty, where clicks only log.
        if (GamesManager.Instance.GetCurrentGame<NewBasketGame>().gameController.CanShoot())
        {
            ChangeState(shootState.reloading);
        }
        else
        {
            ChangeState(shootState.empty);
        }
    }

    void Reload()
    {
        if (miState == shootState.reloading)
        {
            timeToReload += Time.deltaTime;

            // With a reloadTime of 2, after 0.5 s amountFilled is about 0.25. At 2 s or more the
            // state becomes ready, the fill is set to exactly 1 and the ready clip plays.
            amountFilled = (timeToReload / reloadTime) + 0.00001f;

            if (reloadTime <= timeToReload)
            {
                ChangeState(shootState.ready);
                amountFilled = 1;

                AudioSource shootAS = this.GetComponent<AudioSource>();

                shootAS.clip = GamesManager.Instance.GetCurrentGame<NewBasketGame>().readyClip;

                shootAS.Play();
            }
        }
    }

    void ChangeState(shootState newState)
    {
        miState = newState;
    }

    // Update the reload mark
    void UpdateScope()
    {
        // Green and blue follow the fill, so the scope runs from red when just fired to white when
        // full; for example, 0.25 gives (1, 0.25, 0.25).
        scope.color = new Color(1, amountFilled, amountFilled, 1);
        scope.fillAmount = amountFilled;
    }
}
