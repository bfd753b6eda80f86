using UnityEngine;

/// <summary>
/// An item of the vertical runner (added by Done_BGScroller when it spawns one): it travels left at
/// the scroller's speed towards the ship and is removed once past the left edge. fok() marks it as
/// taken, so the ship's trigger scores it only once.
/// </summary>
public class items : MonoBehaviour
{
    Done_BGScroller scroller;

    void Start()
    {
        scroller = GamesManager.Instance.currentGame.GetGameCanv().GetComponentInChildren<Done_BGScroller>();
    }

    void Update()
    {
        transform.position += Vector3.left * scroller.getSpeed() * Time.deltaTime;
        if (transform.position.x < 0)
        {
            Destroy(gameObject);
        }
    }

    public void fok()
    {
        GetComponent<Collider>().enabled = false;
    }
}
