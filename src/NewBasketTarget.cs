/*
 * Scores a hit, keyed by this GameObject's name, when a Bullet-tagged collider enters the trigger,
 * and refreshes the optional counter text.
 */
using UnityEngine;

public class NewBasketTarget : MonoBehaviour
{
    public TextMesh counterText;

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Bullet")
        {
            // Retagging stops the same bullet from scoring twice.
            col.tag = "Untagged";

            NewBasketController currentGameController = GamesManager.Instance.GetCurrentGame<NewBasketGame>().gameController;

            currentGameController.AddScoreToTarget(this.gameObject.name);

            if (counterText)
                counterText.text = currentGameController.GetTargetCurrentAmount(this.gameObject.name).ToString();

            col.GetComponent<Rigidbody>().useGravity = true;
        }
    }
}
