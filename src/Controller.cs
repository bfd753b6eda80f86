/*
 * Drives the player in a sorting game. Holding the left mouse button over a collider sets a
 * ground-level destination, and FixedUpdate walks the player toward it. Touching a tagged trigger
 * picks that object up and carries it above the player. Touching the trigger named Cylinder06
 * checks the carried object against that trigger's tag. The code stored in ocupat links pickup and
 * drop-off: a match destroys the carried object and calls Sumapunt on the current game's thirdSc,
 * and either result flashes the Fenlevel image for three seconds. Go must run first, because it
 * looks up that image and places the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Controller : MonoBehaviour
{
    public Rigidbody Rb;
    public FenlevelGameController fenlevelGameController;
    Image buttonC;
    public Image Fenlevel;
    GameObject Fenlevel22;
    public Sprite ok, Nok, t_u, t_d, t_t, u_u, u_d, u_t, d_u, d_d, d_t, c_u, c_d, c_t;
    /// <summary>
    /// Code of the carried object, 0 when nothing is carried. Pickup stores 1, 3, 4 or 2 for tags
    /// "1", "2", "3" and "4". Drop-off at Cylinder06 accepts only the tag whose code matches.
    /// </summary>
    private int ocupat;
    public float movementSpeed = 0.1f;
    private bool moving;
    private RaycastHit hit;
    /// <summary>
    /// Walk destination: the hit point raised or lowered to the player's own height, so the walk
    /// stays level.
    /// </summary>
    private Vector3 hitAux;
    /// <summary>
    /// The carried object, parented to the player by hover. Update spins it, and a correct drop-off
    /// destroys it.
    /// </summary>
    private GameObject GAux;
    float startTime;
    float journeyLength, fracJourney;
    /// <summary>
    /// Shared end time of the feedback image, read by every running WaitDisOk.
    /// </summary>
    float timeToWait = 1f;

    public void endGame()
    {
        Fenlevel.enabled = false;
    }

    /// <summary>
    /// Sorts sprites into the fields by two characters of each name. The character at index 1 picks
    /// the group (1 to 4), and the one at index 3 picks the slot (1 to 3). For example, a name with
    /// '2' at index 1 and '3' at index 3 lands in d_t. Names with other characters there are
    /// skipped, a later sprite with the same pair overwrites an earlier one, and reading an index
    /// past the end of a name throws.
    /// </summary>
    public void assign(Sprite[] objs)
    {
        for (int i = 0; i < (objs.Length); i++)
        {
            switch ((objs[i].name[1]))
            {
                case '1':
                    switch ((objs[i].name[3]))
                    {
                        case '1':
                            u_u = objs[i];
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
                    switch ((objs[i].name[3]))
                    {
                        case '1':
                            d_u = objs[i];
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
                    switch ((objs[i].name[3]))
                    {
                        case '1':
                            t_u = objs[i];
                            break;
                        case '2':
                            t_d = objs[i];
                            break;
                        case '3':
                            t_t = objs[i];
                            break;
                    }
                    break;
                case '4':
                    switch ((objs[i].name[3]))
                    {
                        case '1':
                            c_u = objs[i];
                            break;
                        case '2':
                            c_d = objs[i];
                            break;
                        case '3':
                            c_t = objs[i];
                            break;
                    }
                    break;
            }
        }
    }

    public void Go()
    {
        ThirdPersonGame curgame = GamesManager.Instance.currentGame as ThirdPersonGame;
        // Needs a child named "Ok" with an Image under the current game's canvas; this is the
        // image WaitDisOk shows.
        Fenlevel = curgame.thirdpersoncanv.transform.Find("Ok").GetComponent<Image>();
        Fenlevel.enabled = false;
        curgame.thirdSc.Go();
        ocupat = 0;
        // Places the player on the game's root object and turns it 180 degrees about the vertical
        // axis.
        this.transform.position = GamesManager.Instance.currentGame.GetGameObj().transform.position;
        this.transform.eulerAngles = new Vector3(0, 180, 0);
    }

    public void Stop()
    {
        ThirdPersonGame curgame = GamesManager.Instance.currentGame as ThirdPersonGame;
        curgame.thirdSc.Stop();
    }

    void Update()
    {


        // Spins the carried object by 20 degrees per second about its x and y axes while it rides
        // above the player.
        if (GAux != null)
        {
            GAux.transform.Rotate(20 * Time.deltaTime,
                20 * Time.deltaTime,
                0f);
        }
        

        

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(ray.origin, ray.direction * 100000, Color.green);

        // GetMouseButton is true every frame while held, so dragging keeps retargeting and
        // restarting the walk animation; a ray that hits nothing leaves the walk as it is.
        if (Input.GetMouseButton(0) && Physics.Raycast(ray, out hit))
        {

            hitAux = new Vector3(hit.point.x, this.transform.position.y, hit.point.z);
            // startTime and journeyLength are reset on every retarget, so FixedUpdate's fraction
            // starts again from zero.
            startTime = Time.time;
            journeyLength = Vector3.Distance(this.transform.position, hitAux);
            moving = true;
            StartCoroutine(fenlevelGameController.StartAnimation(FenlevelGameController.FenlevelGameControllerAnimations.walking, true));
        }
    }

    void FixedUpdate()
    {
        if (moving)
        {
            transform.LookAt(hitAux);
            // The fraction grows with time since the last retarget. For example, with
            // movementSpeed 0.1 and journeyLength 5, after 2 seconds fracJourney is 0.2 / 5 =
            // 0.04.
            float distanceCovered = (Time.time - startTime) * movementSpeed;
            // A tap right on the player gives journeyLength 0: the player is there already.
            fracJourney = journeyLength > 0 ? distanceCovered / journeyLength : 1f;
            // Lerping from the current position moves that fraction of the remaining gap on each
            // step, so the walk gets quicker as the fraction grows.
            transform.position = Vector3.LerpUnclamped(transform.position, hitAux, fracJourney);
            
            // Being within 0.01 units counts as arrival: the walk ends and the idle animation
            // starts.
            if (Vector3.Distance(this.transform.position, hitAux) < 0.01)
            {
                moving = false;
                StartCoroutine(fenlevelGameController.StartAnimation(FenlevelGameController.FenlevelGameControllerAnimations.happy_idle, true));
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        ThirdPersonGame curgame = GamesManager.Instance.currentGame as ThirdPersonGame;
        // Any trigger other than Cylinder06 is a pickup candidate; Cylinder06 is the drop-off.
        if (col.name != "Cylinder06")
        {
            // With empty hands, any such trigger halts the walk and plays the spin, even one whose
            // tag matches none of the checks below. With hands full, the touch is ignored.
            if (ocupat == 0) {
                moving = false;
                StartCoroutine(fenlevelGameController.StartAnimation(FenlevelGameController.FenlevelGameControllerAnimations.spin, false));
            }
            if (col.tag == "1" && ocupat == 0)
            {
                ocupat = 1;
                hover(col.gameObject);
            }
            if (col.tag == "2" && ocupat == 0)
            {
                ocupat = 3;
                hover(col.gameObject);
            }
            if (col.tag == "3" && ocupat == 0)
            {
                ocupat = 4;
                hover(col.gameObject);
            }
            if (col.tag == "4" && ocupat == 0)
            {
                ocupat = 2;
                hover(col.gameObject);
            }
        }
        else
        {
            //verifiquem si el objecte és correcte
            if (col.tag == "1")
            {
                // A match ends the carry: the object is destroyed, a point is reported and the ok
                // sprite is flashed. A mismatch while carrying shows Nok and keeps the object.
                // Touching with empty hands does nothing.
                if (ocupat == 1)
                {
                    Destroy(GAux);
                    ocupat = 0;
                    curgame.thirdSc.Sumapunt();
                    Fenlevel.sprite = ok;
                    StartCoroutine(WaitDisOk());
                }
                else
                {
                    if (ocupat != 0)
                    {
                        Fenlevel.sprite = Nok;
                        StartCoroutine(WaitDisOk());
                    }
                }
            }
            if (col.tag == "2")
            {
                if (ocupat == 3)
                {
                    Destroy(GAux);
                    ocupat = 0;
                    curgame.thirdSc.Sumapunt();
                    Fenlevel.sprite = ok;
                    StartCoroutine(WaitDisOk());
                }
                else
                {
                    if (ocupat != 0)
                    {
                        Fenlevel.sprite = Nok;
                        StartCoroutine(WaitDisOk());
                    }

                }
            }
            if (col.tag == "3")
            {
                if (ocupat == 4)
                {
                    Destroy(GAux);
                    ocupat = 0;
                    curgame.thirdSc.Sumapunt();
                    Fenlevel.sprite = ok;
                    StartCoroutine(WaitDisOk());
                }
                else
                {
                    if (ocupat != 0)
                    {
                        Fenlevel.sprite = Nok;
                        StartCoroutine(WaitDisOk());
                    }

                }
            }
            if (col.tag == "4")
            {
                if (ocupat == 2)
                {
                    Destroy(GAux);
                    ocupat = 0;
                    curgame.thirdSc.Sumapunt();
                    Fenlevel.sprite = ok;
                    StartCoroutine(WaitDisOk());
                }
                else
                {
                    if (ocupat != 0)
                    {
                        Fenlevel.sprite = Nok;
                        StartCoroutine(WaitDisOk());
                    }

                }
            }
        }
    }

    private void hover(GameObject aux)
    {
        // Requires a CapsuleCollider on the player.
        CapsuleCollider col = GetComponent<CapsuleCollider>();
        aux.transform.SetParent(this.transform);
        // Puts the object at the capsule's height in the player's local space, which sits it on
        // top of the player.
        aux.transform.localPosition = new Vector3(0, col.height, 0);
        GAux = aux;
    }

    /// <summary>
    /// Shows the feedback image and hides it once three seconds have passed since the latest call.
    /// </summary>
    IEnumerator WaitDisOk()
    {
        this.Fenlevel.enabled = true;
        // Each call sets the shared end of the wait to 3 seconds from now; an earlier coroutine
        // then waits for the same, later end.
        timeToWait = Time.time + 3f;
        yield return new WaitUntil(waitingForTime);
        if (this.timeToWait <= Time.time)
        {
            this.Fenlevel.enabled = false;
        }
    }
    private bool waitingForTime()
    {
        // Waiting coroutines only read the shared end, so overlapping waits don't shorten it.
        return timeToWait <= Time.time;
    }

}
