/*
 * Drives the player's ship in the runner. A vertical drag moves it, trigger contacts with spawned
 * items change the star score, and six buttons buy part upgrades by swapping the Animator
 * controllers on the body, engine and antenna. Ignition turns the three current tiers into a
 * launch force for Done_BGScroller. assign must run before restart, the change methods or
 * ignition, because they all apply or compare the nine controller fields. The score puntuacio is
 * shared by scoring, purchases and checkPuntuacio, which after each change shows or hides panels
 * b1-b6 unless their bought marks b01-b06 are on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class ControllerScr : MonoBehaviour
{

    /// <summary>
    /// Written only by Update: direction is the normalized drag of the first touch, and speed is
    /// reset to 10 on every moving touch.
    /// </summary>
    private Vector2 direction;
    private float speed;
    public enum SwipeDirection
    {
        Up,
        Down
    }
    /// <summary>
    /// Launch force that ignition sums from the three part tiers and clears to zero after each
    /// launch.
    /// </summary>
    int Reach = 0;

    /// <summary>
    /// Receives the launch force from ignition, and restart tells it to show the menu.
    /// </summary>
    public Done_BGScroller launch;
    /// <summary>
    /// Star score: trigger pickups raise or lower it and purchases spend it. It is floored at zero
    /// only on the pVerd penalty.
    /// </summary>
    public int puntuacio;
    public Text estrelles;

    public GameObject cos;
    public GameObject motor;
    public GameObject antena;

    /// <summary>
    /// Per-upgrade panels, wired by RunnerGame in the order motor1, motor2, antena1, antena2, cos1,
    /// cos2. checkPuntuacio hides an unbought panel once the score reaches that upgrade's price.
    /// </summary>
    public GameObject b1;
    public GameObject b2;
    public GameObject b3;
    public GameObject b4;
    public GameObject b5;
    public GameObject b6;

    /// <summary>
    /// Bought marks inside panels b1-b6. While a mark is active, checkPuntuacio leaves its panel
    /// alone, so a bought upgrade's panel stays shown.
    /// </summary>
    public GameObject b01;
    public GameObject b02;
    public GameObject b03;
    public GameObject b04;
    public GameObject b05;
    public GameObject b06;

    /// <summary>
    /// Nine slots filled by assign from the asset names: u_* hold antena tiers 1-3, d_* motor tiers
    /// 1-3 and t_* cos tiers 1-3.
    /// </summary>
    private RuntimeAnimatorController d_u;
    private RuntimeAnimatorController d_d;
    private RuntimeAnimatorController d_t;
    private RuntimeAnimatorController u_u;
    private RuntimeAnimatorController u_d;
    private RuntimeAnimatorController u_t;
    private RuntimeAnimatorController t_u;
    private RuntimeAnimatorController t_d;
    private RuntimeAnimatorController t_t;

    // Update is called once per frame
    void Update()
    {
        
            // Only a moving first touch counts. The ship shifts along local y by the normalized
            // delta's y times 10, so a straight upward drag moves it 10 units per frame whatever
            // the drag speed. x is kept and z is forced to 0.
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved)
            {
                direction = Input.touches[0].deltaPosition.normalized;
                speed = 10f;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + direction.y * speed, 0);
            }
       
    }
    /// <summary>
    /// Sets all three parts back to tier 1, clears every upgrade's bought mark and shows the
    /// buttons the score affords; the score is kept when GamesManager reports a game in progress.
    /// </summary>
    public void restart()//inici videogame
    {
        
        
        if (!GamesManager.Instance.playing) {
            puntuacio = 0;
        }
        estrelles.text = puntuacio.ToString();
        // The tier-1 controllers come from assign, so assign must already have run or these
        // assignments are null.
        antena.GetComponent<Animator>().runtimeAnimatorController = u_u;
        motor.GetComponent<Animator>().runtimeAnimatorController = d_u;
        cos.GetComponent<Animator>().runtimeAnimatorController = t_u;
        // The parts are tier 1 again, so nothing is bought: the marks b01-b06 go, and
        // checkPuntuacio() opens what the kept score affords.
        b01.SetActive(false);
        b02.SetActive(false);
        b03.SetActive(false);
        b04.SetActive(false);
        b05.SetActive(false);
        b06.SetActive(false);
        b1.SetActive(true);
        b2.SetActive(true);
        b3.SetActive(true);
        b4.SetActive(true);
        b5.SetActive(true);
        b6.SetActive(true);
        checkPuntuacio();
        // showmenu stops any running launch, shows the upgrade menu and hides the ship.
        launch.showmenu();
    }


    /// <summary>
    /// Sorts the loaded controllers by name: the first character picks the part ('1' antena, '2'
    /// motor, '3' cos) and the third picks the tier ('1' to '3'), so "2_3" lands in d_t. Tier-1
    /// controllers are also applied at once, so the parts show their base look. Names with other
    /// characters are skipped, a repeated name overwrites the earlier slot, and every name needs at
    /// least three characters or the indexing throws.
    /// </summary>
    public void assign(RuntimeAnimatorController[] objs) {
        for (int i = 0; i < objs.Length; i++) {
            switch (objs[i].name[0]) {
                case '1':
                    switch (objs[i].name[2]) {
                        case '1':
                            u_u = objs[i];
                            antena.GetComponent<Animator>().runtimeAnimatorController = u_u;
                            break;
                        case '2':
                            u_d = objs[i];
                            break;
                        case '3':
                            u_t = objs[i];
                            break;
                    }
                    break;
                case '2':
                    switch (objs[i].name[2]) {
                        case '1':
                            d_u = objs[i];
                            motor.GetComponent<Animator>().runtimeAnimatorController = d_u;
                            break;
                        case '2':
                            d_d = objs[i];
                            break;
                        case '3':
                            d_t = objs[i];
                            break;
                    }
                    break;
                case '3':
                    switch (objs[i].name[2]) {
                        case '1':
                            t_u = objs[i];
                            cos.GetComponent<Animator>().runtimeAnimatorController = t_u;
                            break;
                        case '2':
                            t_d = objs[i];
                            break;
                        case '3':
                            t_t = objs[i];
                            break;
                    }
                    break;
            }

        }
    }

    /// <summary>
    /// Scores each trigger contact: groc +50, verd +20, blau +10, and pVerd -20 floored at 0 (a
    /// score of 10 becomes 0, not -10). The tags are tested independently, but a collider has one
    /// tag, so at most one branch runs.
    /// </summary>
    void OnTriggerEnter(Collider col) {

        
        if (col.tag == "groc")
        {
            puntuacio += 50;
            col.GetComponent<AudioSource>().Play();
        }
        if (col.tag == "verd")
        {
            puntuacio += 20;
            col.GetComponent<AudioSource>().Play();
        }
        if (col.tag == "blau")
        {
            puntuacio += 10;
            col.GetComponent<AudioSource>().Play();
        }
        if (col.tag == "pVerd")
        {
            puntuacio -= 20;
            col.GetComponent<AudioSource>().Play();
            if (puntuacio < 0)
            {
                puntuacio = 0;
            }
        }




        // These steps run for any collider whatever its tag. Each one reaching this trigger needs
        // an items component and a child Image: fok is called, the Image is hidden, and then the
        // label and panels refresh.
        col.GetComponent<items>().fok();
        col.GetComponentInChildren<Image>().enabled = false;
        estrelles.text = puntuacio.ToString();
        checkPuntuacio();
    }

    /// <summary>
    /// Buys engine tier 2 for 100. It needs a score strictly above 100, so exactly 100 is refused,
    /// and an engine not yet at tier 2 or 3. On success it plays the AudioSource on
    /// Panel(Clone)/Image, spends the price and swaps the controller, then turns on b1 and its
    /// bought mark so checkPuntuacio keeps that panel shown. Otherwise it only plays the
    /// AudioSource on Panel(Clone). A score of 150 leaves 50.
    /// </summary>
    public void changemotor1()
    {
        if (puntuacio > 100 && motor.GetComponent<Animator>().runtimeAnimatorController != d_d && motor.GetComponent<Animator>().runtimeAnimatorController != d_t)
        {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)/Image")
                .GetComponent<AudioSource>().Play();
            puntuacio -= 100;
            motor.GetComponent<Animator>().runtimeAnimatorController = d_d;
            estrelles.text = puntuacio.ToString();
            b1.SetActive(true);
            b01.SetActive(true);
            checkPuntuacio();
        }
        else
        {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)")
                .GetComponent<AudioSource>().Play();


        }
    }

    /// <summary>
    /// Engine tier 3 for 300, allowed only when the engine is exactly at tier 2, so tiers are
    /// bought in order. A score of 350 at tier 2 leaves 50; the same score at tier 1 is refused.
    /// </summary>
    public void changemotor2()
    {
        if (puntuacio > 300 && motor.GetComponent<Animator>().runtimeAnimatorController == d_d && motor.GetComponent<Animator>().runtimeAnimatorController != d_t)
        {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)/Image")
                .GetComponent<AudioSource>().Play();
            puntuacio -= 300;
            motor.GetComponent<Animator>().runtimeAnimatorController = d_t;
            estrelles.text = puntuacio.ToString();
            b2.SetActive(true);
            b02.SetActive(true);
            checkPuntuacio();
        }
        else
        {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)")
                .GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Antenna tier 2 for 100 (score above 100); refused if the antenna is already at tier 2 or 3.
    /// Marks b3 and b03.
    /// </summary>
    public void changeantena1()
    {
        if (puntuacio > 100 && antena.GetComponent<Animator>().runtimeAnimatorController != u_d && antena.GetComponent<Animator>().runtimeAnimatorController != u_t)
        {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)/Image")
                .GetComponent<AudioSource>().Play();
            puntuacio -= 100;
            antena.GetComponent<Animator>().runtimeAnimatorController = u_d;
            estrelles.text = puntuacio.ToString();
            b3.SetActive(true);
            b03.SetActive(true);
            checkPuntuacio();
        }
        else {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)")
                .GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Antenna tier 3 for 300, only from tier 2. Marks b4 and b04.
    /// </summary>
    public void changeantena2()
    {
        if (puntuacio > 300 && antena.GetComponent<Animator>().runtimeAnimatorController == u_d && antena.GetComponent<Animator>().runtimeAnimatorController != u_t)
        {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)/Image")
                .GetComponent<AudioSource>().Play();
            puntuacio -= 300;
            antena.GetComponent<Animator>().runtimeAnimatorController = u_t;
            estrelles.text = puntuacio.ToString();
            b4.SetActive(true);
            b04.SetActive(true);
            checkPuntuacio();
        }
        else {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)")
                .GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Body tier 2 for 300 (score above 300); refused at tier 2 or 3. Marks b5 and b05.
    /// </summary>
    public void changecos1()
    {
        if (puntuacio > 300 && cos.GetComponent<Animator>().runtimeAnimatorController != t_d && cos.GetComponent<Animator>().runtimeAnimatorController != t_t)
        {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)/Image")
                .GetComponent<AudioSource>().Play();
            puntuacio -= 300;
            cos.GetComponent<Animator>().runtimeAnimatorController = t_d;
            estrelles.text = puntuacio.ToString();
            b5.SetActive(true);
            b05.SetActive(true);
            checkPuntuacio();
        }
        else
        {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)")
                .GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Body tier 3 for 500, only from tier 2; a score of exactly 500 is refused. Marks b6 and b06.
    /// </summary>
    public void changecos2()
    {
        if (puntuacio > 500 && cos.GetComponent<Animator>().runtimeAnimatorController == t_d && cos.GetComponent<Animator>().runtimeAnimatorController != t_t)
        {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)/Image")
                .GetComponent<AudioSource>().Play();
            puntuacio -= 500;
            cos.GetComponent<Animator>().runtimeAnimatorController = t_t;
            estrelles.text = puntuacio.ToString();
            b6.SetActive(true);
            b06.SetActive(true);
            checkPuntuacio();
        }
        else
        {
            GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)")
                .GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Adds one term per part from the current controller's name: body 10/20/40, engine 20/40/80
    /// and antenna 5/10/20 for tiers 1/2/3. Any name other than the tier-1 and tier-2 names counts
    /// as tier 3. All tier 1 gives 10+20+5 = 35, which launch turns into a scroll speed of 3500;
    /// all tier 3 gives 140.
    /// </summary>
    public void ignition()
    {

        if (cos.GetComponent<Animator>().runtimeAnimatorController.name == "3_1") {
            Reach += 10;
        }
        else if (cos.GetComponent<Animator>().runtimeAnimatorController.name == "3_2") {
            Reach += 20;
        }
        else {
            Reach += 40;
        }


        if (motor.GetComponent<Animator>().runtimeAnimatorController.name == "2_1")
        {
            Reach += 20;
        }
        else if (motor.GetComponent<Animator>().runtimeAnimatorController.name == "2_2")
        {
            Reach += 40;
        }
        else {
            Reach += 80;
        }


        if (antena.GetComponent<Animator>().runtimeAnimatorController.name == "1_1")
        {
            Reach += 5;
        }
        else if (antena.GetComponent<Animator>().runtimeAnimatorController.name == "1_2")
        {
            Reach += 10;
        }
        else {
            Reach += 20;
        }


        // launch ignores the force while a run is in progress, but Reach is still cleared below,
        // so the next ignition starts from zero.
        launch.launch(Reach);
        gameObject.SetActive(true);
        Reach = 0;
    }

    /// <summary>
    /// Sets panels b1-b6 from the score band, touching only those whose bought mark is off. At 500
    /// and above all are hidden; 300-499 hides all but b6 (the 500 upgrade); 100-299 hides b1 and
    /// b3 (the two 100 upgrades) and shows the rest; below 100 all are shown. A hidden panel does
    /// not itself allow a purchase: the buy methods still need a score strictly above the price and
    /// the previous tier.
    /// </summary>
    void checkPuntuacio() {
        if (puntuacio >= 500)
        {
            if (!b01.activeSelf)
            {
                b1.SetActive(false);
            }
            if (!b02.activeSelf)
            {
                b2.SetActive(false);
            }
            if (!b03.activeSelf)
            {
                b3.SetActive(false);
            }
            if (!b04.activeSelf)
            {
                b4.SetActive(false);
            }
            if (!b05.activeSelf)
            {
                b5.SetActive(false);
            }
            if (!b06.activeSelf)
            {
                b6.SetActive(false);
            }
        }
        else if (puntuacio >= 300 && puntuacio < 500)
        {
            if (!b01.activeSelf)
            {
                b1.SetActive(false);
            }
            if (!b02.activeSelf)
            {
                b2.SetActive(false);
            }
            if (!b03.activeSelf)
            {
                b3.SetActive(false);
            }
            if (!b04.activeSelf)
            {
                b4.SetActive(false);
            }
            if (!b05.activeSelf)
            {
                b5.SetActive(false);
            }
            if (!b06.activeSelf)
            {
                b6.SetActive(true);
            }
        }
        else if (puntuacio >= 100 && puntuacio < 300)
        {
            if (!b01.activeSelf)
            {
                b1.SetActive(false);
            }
            if (!b02.activeSelf)
            {
                b2.SetActive(true);
            }
            if (!b03.activeSelf)
            {
                b3.SetActive(false);
            }
            if (!b04.activeSelf)
            {
                b4.SetActive(true);
            }
            if (!b05.activeSelf)
            {
                b5.SetActive(true);
            }
            if (!b06.activeSelf)
            {
                b6.SetActive(true);
            }
        }
        else {
            if (!b01.activeSelf)
            {
                b1.SetActive(true);
            }
            if (!b02.activeSelf)
            {
                b2.SetActive(true);
            }
            if (!b03.activeSelf)
            {
                b3.SetActive(true);
            }
            if (!b04.activeSelf)
            {
                b4.SetActive(true);
            }
            if (!b05.activeSelf)
            {
                b5.SetActive(true);
            }
            if (!b06.activeSelf)
            {
                b6.SetActive(true);
            }
        }
    }
}
