/*
 * Places bombs on left click while SpreadManager has bombs left. It casts a ray from the main
 * camera through the mouse and ignores misses and hits on NavMeshObstacle objects. A bomb is
 * spawned above the hit point under SpreadManager.aux and its Triggered coroutine started. Then
 * SpreadManager.bombs is lowered and the Bombs counter on the game canvas is updated.
 */
using UnityEngine;
using UnityEngine.AI;

public class shoot : MonoBehaviour
{
    public GameObject bomb;
    private GameObject Bombs;
    // Use this for initialization
    void Start () {
        Bombs = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Bombs").gameObject;
    }
    	
	// Update is called once per frame
	void Update () {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The ray is drawn in the Scene view only.
        Debug.DrawRay(ray.origin, ray.direction * 100000, Color.blue);
                
        if (Input.GetMouseButtonDown(0) && transform.parent.gameObject.GetComponentInParent<SpreadManager>().bombs > 0)
        {
            RaycastHit hit;
            Physics.Raycast(ray, out hit);
            if (hit.collider == null || hit.collider.GetComponent<NavMeshObstacle>() != null)
            {
                return;
            }

            GameObject myBomb = Instantiate(bomb);
            myBomb.transform.SetParent(transform.parent.gameObject.GetComponentInParent<SpreadManager>().aux.transform, false);

            // The bomb starts initialBombHeight above the hit point.
            myBomb.transform.position = new Vector3(hit.point.x, hit.point.y + GamesManager.Instance.GetGameData<SpreadGameData>().initialBombHeight, hit.point.z);
            myBomb.transform.localScale = new Vector3(1,1,1);

            // Started on this component, so the coroutine stops if this object is disabled or
            // destroyed.
            StartCoroutine(myBomb.GetComponent<Bomb>().Triggered());            
            gameObject.GetComponentInParent<SpreadManager>().bombs--;
            Bombs.GetComponent<Counter>().SetAmount(gameObject.GetComponentInParent<SpreadManager>().bombs);

            // At zero the counter is told every bomb is spent, and further clicks fail the bombs >
            // 0 check.
            if(gameObject.GetComponentInParent<SpreadManager>().bombs == 0)
            {
                Bombs.GetComponent<Counter>().AllElementsWasted();
            }
        }
    }
}
