/*
 * Runs the levels of the sorting game. It spawns each level's objects at random points on the
 * generated area, counts them down as deliveries are reported, and keeps a 300-second clock whose
 * fill is shown on the Timer image. Go looks up the player, the canvas parts and Fenlevel, clears
 * leftover objects through Stop, and starts level 0 through NextLevel. Each Sumapunt call takes
 * one object off the count. At zero it either shows the next-level text for 5 seconds and spawns
 * the next level, or, after level 2, hides the player and calls tuto.finish(1). If the clock runs
 * out first, Update calls tuto.finish(0) instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EventController : MonoBehaviour
{
    /// <summary>
    /// Objects still to deliver in the current level. NextLevel adds one per spawn, and Sumapunt
    /// takes one off.
    /// </summary>
    int objectes;
    /// <summary>
    /// Prefabs filled by assign, plus the Fenlevel object that Go looks up under GameMark.
    /// </summary>
    private GameObject u_u, u_d, u_t, d_u, d_d, d_t, t_u, t_d, t_t, c_u, c_d, c_t, Fenlevel;
    FenlevelBehavTut tuto;
    Controller target;
    Transform marc;
    Image time;
    /// <summary>
    /// Score: the whole seconds left on the clock, added when each level before the last is
    /// cleared.
    /// </summary>
    int punt;
    float now;
    /// <summary>
    /// Seconds left in the current level. NextLevel sets it to 300, and Update counts it down.
    /// </summary>
    float timer;
    /// <summary>
    /// Stays -1 until Go starts level 0; Update's clock runs only after that.
    /// </summary>
    int level = -1;
    GameObject aux;
    /// <summary>
    /// Objects found by tag "1", "4", "2" and "3", refilled by both Stop and Go.
    /// </summary>
    GameObject[] verd, blau, groc, pverd;
    GameObject image;
    Text text;
    /// <summary>
    /// Sorts prefabs into the fields by the characters at index 0 and 2 of each object's name,
    /// logging every name first. For example, a name starting with '3' that has '2' at index 2
    /// lands in t_d. Other characters are skipped, and a later match overwrites an earlier one.
    /// </summary>
    public void assign(GameObject[] objs)
    {
        for (int i = 0; i < (objs.Length); i++)
        {
            Debug.Log(objs[i].name);
            switch ((objs[i].name[0]))
            {
                case '1':
                    switch ((objs[i].name[2]))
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
                    switch ((objs[i].name[2]))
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
                    switch ((objs[i].name[2]))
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
                    switch ((objs[i].name[2]))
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
        // Requires a child named Player under the game root, and a Timer child inside a Timer
        // child on the game canvas.
        GameObject Myself = GamesManager.Instance.currentGame.GetGameObj().transform.Find("Player").gameObject;
        time = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Timer").transform.Find("Timer").gameObject.GetComponent<Image>();
        marc = GamesManager.Instance.GameMark.transform;
        target = Myself.GetComponent<Controller>();
        Fenlevel = GamesManager.Instance.GameMark.transform.Find("Fenlevel").gameObject;
        tuto = Fenlevel.GetComponent<FenlevelBehavTut>();
        image = GamesManager.Instance.ManagerLoader.screenText.gameObject;
        text = GamesManager.Instance.ManagerLoader.screenText;
        Myself.SetActive(true);
        this.gameObject.SetActive(true);
        // Stop clears objects from before. Level is set to -1 so that NextLevel's increment starts
        // the game at level 0.
        Stop();
        level = -1;
        NextLevel();
        punt = 0;
        verd = GameObject.FindGameObjectsWithTag("1");
        blau = GameObject.FindGameObjectsWithTag("4");
        groc = GameObject.FindGameObjectsWithTag("2");
        pverd = GameObject.FindGameObjectsWithTag("3");
    }

    /// <summary>
    /// Destroys every object tagged "1" to "4" except those named Cylinder06, which stay as
    /// drop-off points. Unity carries out Destroy at the end of the frame, not at once.
    /// </summary>
    public void Stop()
    {
        verd = GameObject.FindGameObjectsWithTag("1");
        blau = GameObject.FindGameObjectsWithTag("4");
        groc = GameObject.FindGameObjectsWithTag("2");
        pverd = GameObject.FindGameObjectsWithTag("3");
        for (int i = 0; i < verd.Length; i++)
        {
            if (verd[i].name != "Cylinder06")
            {
                Destroy(verd[i]);
            }
        }
        for (int i = 0; i < blau.Length; i++)
        {
            if (blau[i].name != "Cylinder06")
            {
                Destroy(blau[i]);
            }
        }
        for (int i = 0; i < groc.Length; i++)
        {
            if (groc[i].name != "Cylinder06")
            {
                Destroy(groc[i]);
            }
        }
        for (int i = 0; i < pverd.Length; i++)
        {
            if (pverd[i].name != "Cylinder06")
            {
                Destroy(pverd[i]);
            }
        }
    }

    /// <summary>
    /// Only the call that brings the count to zero does anything more.
    /// </summary>
    public void Sumapunt()
    {
        objectes--;
        if (objectes == 0)
        {
            // Level 2 is the last one: clearing it ends the game as won, deactivating this object
            // and the player.
            if (level == 2)
            {
                GameObject Myself = GamesManager.Instance.currentGame.GetGameObj().transform.Find("Player").gameObject;
                target.endGame();
                Fenlevel.SetActive(true);
                tuto.finish(1);
                this.gameObject.SetActive(false);
                Myself.SetActive(false);
            }
            else
            {
                // Whole seconds left are added, truncated toward zero: 123.7 seconds left adds
                // 123.
                this.punt = this.punt + ((int)timer);
                StartCoroutine(dialeg());

            }
        }
    }

    void Update()
    {
        if (level != -1)
        {
            // When time runs out, the game ends as lost with finish(0). Both this object and the
            // player are deactivated, so Update stops running.
            if (timer <= 0)
            {
                GameObject Myself = GamesManager.Instance.currentGame.GetGameObj().transform.Find("Player").gameObject;
                target.endGame();
                Fenlevel.SetActive(true);
                tuto.finish(0);

                this.gameObject.SetActive(false);
                Myself.SetActive(false);
            }
            else
            {
                // Each frame takes its own time off the clock.
                timer = timer - Time.deltaTime;
                // fillAmount is the share of the 300 seconds still left: 150 seconds gives 0.5.
                float shof = (timer / 300);
                time.fillAmount = shof;
            }
        }
    }
    /// <summary>
    /// Hides the game canvas and shows the text for the level just cleared for 5 seconds, then
    /// restores the canvas and starts the next level. Update keeps lowering timer during these
    /// seconds, because only NextLevel resets it.
    /// </summary>
    IEnumerator dialeg()
    {
        ThirdPersonGameData data = GamesManager.Instance.currentGame.GetGameData() as ThirdPersonGameData;
        image.SetActive(true);
        text.text = data.GetNextLevelText(level);
        GamesManager.Instance.currentGame.GetGameCanv().SetActive(false);
        yield return new WaitForSeconds(5);
        image.SetActive(false);
        text.text = "";
        GamesManager.Instance.currentGame.GetGameCanv().SetActive(true);
        NextLevel();
    }

    /// <summary>
    /// Advances level and spawns its set under marc at random points on the GeneratedArea mesh: 6
    /// objects for level 0, 6 for level 1 and 9 for level 2. Any other level spawns nothing and
    /// leaves objectes at 0.
    /// </summary>
    void NextLevel()
    {
        // The count and the clock restart with every level.
        objectes = 0;
        timer = 300;
        now = Time.deltaTime;
        level++;
        switch (level)
        {
            case 0:
                for (int i = 0; i < 3; i++)
                {
                    objectes++;
                    Vector3 random_pos = SolsaVo.Generic.GetRandomPlanePos(GamesManager.Instance.GetCurrentGame<ThirdPersonGame>().GeneratedArea.GetComponent<MeshFilter>());
                    switch (i)
                    {
                        case 0:
                            aux = Instantiate(u_u, random_pos, Quaternion.identity);
                            break;
                        case 1:
                            // When an optional prefab is null, the _u prefab with the same first
                            // letter is used instead. A prefab missing from assign therefore
                            // doesn't lower the number of objects spawned.
                            if (u_d != null)
                            {
                                aux = Instantiate(u_d, random_pos, Quaternion.identity);
                            }
                            else
                            {
                                aux = Instantiate(u_u, random_pos, Quaternion.identity);
                            }
                            break;
                        case 2:
                           if (u_t != null)
                            {
                                aux = Instantiate(u_t, random_pos, Quaternion.identity);
                            }
                            else
                            {
                                aux = Instantiate(u_u, random_pos, Quaternion.identity);
                            }
                            break;
                    }
                    // Each spawn goes under the GameMark transform.
                    aux.transform.parent = marc;
                }
                for (int i = 0; i < 3; i++)
                {
                    objectes++;
                    Vector3 random_pos = SolsaVo.Generic.GetRandomPlanePos(GamesManager.Instance.GetCurrentGame<ThirdPersonGame>().GeneratedArea.GetComponent<MeshFilter>());
                    switch (i)
                    {
                        case 0:
                            aux = Instantiate(d_u, random_pos, Quaternion.identity);
                            break;
                        case 1:
                            if (d_d != null)
                            {
                                aux = Instantiate(d_d, random_pos, Quaternion.identity);
                            }
                            else
                            {
                                aux = Instantiate(d_u, random_pos, Quaternion.identity);
                            }
                            break;
                        case 2:
                            if (t_d != null)
                            {
                                aux = Instantiate(t_d, random_pos, Quaternion.identity);
                            }
                            else
                            {
                                aux = Instantiate(t_u, random_pos, Quaternion.identity);
                            }
                            break;
                    }
                    aux.transform.parent = marc;
                }
                break;
            case 1:
                for (int i = 0; i < 2; i++)
                {
                    objectes++;
                    Vector3 random_pos = SolsaVo.Generic.GetRandomPlanePos(GamesManager.Instance.GetCurrentGame<ThirdPersonGame>().GeneratedArea.GetComponent<MeshFilter>());
                    switch (i)
                    {
                        case 0:
                            aux = Instantiate(c_u, random_pos, Quaternion.identity);
                            break;
                        case 1:
                            if (c_d != null)
                            {
                                aux = Instantiate(c_d, random_pos, Quaternion.identity);
                            }
                            else
                            {
                                aux = Instantiate(c_u, random_pos, Quaternion.identity);
                            }
                            break;
                    }
                    aux.transform.parent = marc;
                }
                for (int i = 0; i < 2; i++)
                {
                    objectes++;
                    Vector3 random_pos = SolsaVo.Generic.GetRandomPlanePos(GamesManager.Instance.GetCurrentGame<ThirdPersonGame>().GeneratedArea.GetComponent<MeshFilter>());
                    switch (i)
                    {
                        case 0:
                            aux = Instantiate(d_u, random_pos, Quaternion.identity);
                            break;
                        case 1:
                            if (t_t != null)
                            {
                                aux = Instantiate(t_t, random_pos, Quaternion.identity);
                            }
                            else
                            {
                                aux = Instantiate(t_u, random_pos, Quaternion.identity);
                            }
                            break;
                    }
                    aux.transform.parent = marc;
                }
                for (int i = 0; i < 2; i++)
                {
                    objectes++;
                    Vector3 random_pos = SolsaVo.Generic.GetRandomPlanePos(GamesManager.Instance.GetCurrentGame<ThirdPersonGame>().GeneratedArea.GetComponent<MeshFilter>());
                    // The third group at this level is always copies of u_u.
                    aux = Instantiate(u_u, random_pos, Quaternion.identity);
                    aux.transform.parent = marc;
                }
                break;
            case 2:
                for (int i = 0; i < 3; i++)
                {
                    objectes++;
                    Vector3 random_pos = SolsaVo.Generic.GetRandomPlanePos(GamesManager.Instance.GetCurrentGame<ThirdPersonGame>().GeneratedArea.GetComponent<MeshFilter>());
                    switch (i)
                    {
                        case 0:
                            aux = Instantiate(c_u, random_pos, Quaternion.identity);
                            break;
                        case 1:
                            if (c_d != null)
                            {
                                aux = Instantiate(c_d, random_pos, Quaternion.identity);
                            }
                            else
                            {
                                aux = Instantiate(c_u, random_pos, Quaternion.identity);
                            }
                            break;
                        case 2:
                            if (c_t != null)
                            {
                                aux = Instantiate(c_t, random_pos, Quaternion.identity);
                            }
                            else
                            {
                                aux = Instantiate(c_u, random_pos, Quaternion.identity);
                            }
                            break;
                    }
                    aux.transform.parent = marc;
                }
                for (int i = 0; i < 3; i++)
                {
                    objectes++;
                    Vector3 random_pos = SolsaVo.Generic.GetRandomPlanePos(GamesManager.Instance.GetCurrentGame<ThirdPersonGame>().GeneratedArea.GetComponent<MeshFilter>());
                    switch (i)
                    {
                        case 0:
                            aux = Instantiate(d_u, random_pos, Quaternion.identity);
                            break;
                        case 1:
                            // t_u is used here with no fallback.
                            aux = Instantiate(t_u, random_pos, Quaternion.identity);
                            break;
                        case 2:
                            if (t_d != null)
                            {
                                aux = Instantiate(t_d, random_pos, Quaternion.identity);
                            }
                            else
                            {
                                aux = Instantiate(t_u, random_pos, Quaternion.identity);
                            }
                            break;
                    }
                    aux.transform.parent = marc;
                }
                for (int i = 0; i < 3; i++)
                {
                    objectes++;
                    Vector3 random_pos = SolsaVo.Generic.GetRandomPlanePos(GamesManager.Instance.GetCurrentGame<ThirdPersonGame>().GeneratedArea.GetComponent<MeshFilter>());
                    aux = Instantiate(u_u, random_pos, Quaternion.identity);
                    aux.transform.parent = marc;
                }
                break;

        }

    }



}
