/*
 * Fires coins from the AR camera on a mouse press and runs the reload cycle. Init reads the speed
 * and reload time from the basket game data, and Update does nothing until Init has run. A shot
 * from ready spawns a coin and then asks the throw manager whether a shot remains. If one does,
 * the controller reloads for reloadTime seconds; otherwise it stays empty until NextLevel sets it
 * back to ready. The scope image fills and turns from red to white as the reload goes on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShootController : MonoBehaviour
{
    enum shootState
    {
        shooting,
        ready,
        reloading,
        empty
    }


    private shootState miState;

    //Datos que leera de la GameData
    private float reloadTime;
    private float bulletVelocity;

    private float timeToReload;

    private GameObject bullet;

    private Image scope;

    private float amountFilled;

    private bool Stoped;
    private bool Initialized;


    public void Init()
    {
        BasketGameData data = GamesManager.Instance.GetGameData<BasketGameData>();

        //Leemos los datos de la GameData
        bulletVelocity = data.bulletVelocity;
        reloadTime = data.reloadTime;

        timeToReload = 0;

        miState = shootState.ready;

        amountFilled = 1;

        bullet = GamesManager.Instance.GetCurrentGame<BasketGame>().coin;

        scope = GamesManager.Instance.currentGame.GetGameCanv().transform.Find ("ShooterUI/Scope").GetComponent<Image>();

        Stoped = false;
        Initialized = true;

    }

    public void Stop(bool stop)
    {
        Stoped = stop;
    }


    private void Update()
    {
        // Update is also skipped while Stop(true) is in effect, as it is during scoring.
        if (!Initialized || Stoped) { return; }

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

    //Intenta disparar. Si su estado es "ready" puede disparar y cambiar a reload, si no ejecuta un sonido de error
    private void tryShoot()
    {
        if (miState == shootState.ready)
        {
            // Shoot runs before shot(), so when Shoot calls CanShoot, the throw manager's bullet
            // count has not yet been lowered for this shot.
            ChangeState(shootState.shooting);
            Shoot();
            GamesManager.Instance.GetCurrentGame<BasketGame>().throwManager.shot();
        }
        else
        {
            Debug.Log("Wrong sound");
        }

    }

    public void NextLevel()
    {
        Stop(false);
        // The controller returns straight to ready, whatever state the last round ended in.
        miState = shootState.ready;
    }

    //dispara, si quedan balas dispara y cambia a reload, si no cambia directamente a empty
    private void Shoot()
    {
        timeToReload = 0;

        GameObject newBullet = Instantiate(bullet);

        newBullet.transform.SetParent(GamesManager.Instance.currentGame.GetGameObj().transform, true);

        newBullet.transform.position = GamesManager.Instance.ManagerLoader.ARCamera.transform.position;

        // With zero drag, the coin does not slow down in the air. The torque only makes it spin.
        newBullet.GetComponent<Rigidbody>().drag = 0;
        newBullet.GetComponent<Rigidbody>().angularDrag = 0;
        newBullet.GetComponent<Rigidbody>().velocity = GamesManager.Instance.ManagerLoader.ARCamera.transform.forward * bulletVelocity;
        newBullet.GetComponent<Rigidbody>().AddTorque(4, 10, 20);

        AudioSource audioS = GetComponent<AudioSource>();
        audioS.clip = GamesManager.Instance.GetCurrentGame<BasketGame>().shootClip;
        audioS.Play();

        // Example: with 2 bullets left, the controller reloads. With 1 left, it goes to empty, and
        // tryShoot refuses further shots.
        if (GamesManager.Instance.GetCurrentGame<BasketGame>().throwManager.CanShoot())
        {
            ChangeState(shootState.reloading);
        }
        else
        {
            ChangeState(shootState.empty);
        }

    }

    //recarga, si ha acabado la recarga cambia a ready
    private void Reload()
    {
        if (miState == shootState.reloading)
        {
            timeToReload += Time.deltaTime;
            // Example: with reloadTime 2, after 0.5 s the fill is about 0.25.
            amountFilled = (timeToReload / reloadTime) + 0.00001f;

            if (reloadTime <= timeToReload)
            {
                ChangeState(shootState.ready);
                amountFilled = 1;

                AudioSource audioS = GetComponent<AudioSource>();
                audioS.clip = GamesManager.Instance.GetCurrentGame<BasketGame>().readyClip;
                audioS.Play();
            }
        }
    }

    private void ChangeState(shootState newState)
    {
        miState = newState;
    }

    //actualiza el color y la cantidad de amountFilled de la scope para el feedback visual
    private void UpdateScope()
    {
        // Green and blue follow the fill, so the scope is red right after a shot and white when
        // ready.
        scope.color = new Color(1, amountFilled, amountFilled, 1);
        scope.fillAmount = amountFilled;
    }
}
