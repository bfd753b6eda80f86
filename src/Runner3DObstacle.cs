/*
 * Manages one obstacle slot on the runner track. When a Respawn-tagged collider passes, the slot
 * clears its obstacle and rolls for a new one. When the player touches it, the slot reports the
 * obstacle type by message. Rolls go Small, Big, Good, LifeUp in that order, each an independent
 * percentage check against the current level's probabilities, and the first one that passes
 * decides. The seed table, its index and the last type spawned are static, so every slot shares
 * them.
 */
using UnityEngine;

public class Runner3DObstacle : MonoBehaviour
{
    public enum ObstacleType { None, LifeUp, Good, Big, Small };

    private ObstacleType obstacleType;

    private bool destroyObstacle;
    private GameObject Obstacle;

    private static int[] randomSeeds = { 54, 1, 85, 90, 33, 23, 123, 78, 43, 34 };
    private static int randomIndex = 0;
    private static ObstacleType lastTypeGenerated = ObstacleType.None;

    void Awake()
    {
        obstacleType = ObstacleType.None;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Respawn")
        {
            DestroyObstacle();
            TryGenerateObstacle();
        }

        if (other.tag == "Player")
        {
            // CheckCollition receives the type even when it is None, so the receiver must handle
            // an empty slot.
            other.SendMessage("CheckCollition", obstacleType);

            // Pickups vanish on contact, while Big and Small obstacles stay in place.
            if (obstacleType == ObstacleType.Good || obstacleType == ObstacleType.LifeUp)
            {
                DestroyObstacle();
            }

        }

    }

    private void DestroyObstacle()
    {
        Destroy(Obstacle);
        obstacleType = ObstacleType.None;

    }

    private void TryGenerateObstacle()
    {
        Runner3DGameData gameData = GamesManager.Instance.GetGameData<Runner3DGameData>();
        Runner3DGame runner3DGame = GamesManager.Instance.GetCurrentGame<Runner3DGame>();

        if (checkProb(gameData.smallObsProb[gameData.currentLevel]))
        {
            obstacleType = ObstacleType.Small;
            Obstacle = Instantiate(runner3DGame.smallObs, transform, true);
        }

        else if (checkProb(gameData.bigObsProb[gameData.currentLevel]))
        {
            // lastTypeGenerated is static, so a Big roll made right after any slot recorded a Big
            // spawns a Small instead.
            if (lastTypeGenerated != ObstacleType.Big)
            {
                Obstacle = Instantiate(runner3DGame.bigObs, transform, true);
                obstacleType = ObstacleType.Big;
            }
            else 
            {
                obstacleType = ObstacleType.Small;
                Obstacle = Instantiate(runner3DGame.smallObs, transform, true);
            }
        }

        else if (checkProb(gameData.goodObsProb[gameData.currentLevel]))
        {
            Obstacle = Instantiate(runner3DGame.goodObs[SolsaVo.Generic.GetRandomCasted(0,runner3DGame.goodObs.Count)], transform, true);
            obstacleType = ObstacleType.Good;
        }

        else if (checkProb(gameData.lifeObsProb[gameData.currentLevel]))
        {
            Obstacle = Instantiate(runner3DGame.lifeUpObs, transform, true);
            obstacleType = ObstacleType.LifeUp;
        }

        if (Obstacle)
        {
            lastTypeGenerated = obstacleType;
            // Instantiate with worldPositionStays true keeps the prefab's world pose, so the
            // obstacle is snapped to this slot's position and rotation here.
            Obstacle.transform.position = transform.position;
            Obstacle.transform.rotation = transform.rotation;
        }
    }

    private bool checkProb(float prob)
    {
        // This reseeds Unity's global generator from the next table entry plus the whole seconds
        // elapsed, so rolls depend only on the table position and the current second.
        Random.InitState(randomSeeds[randomIndex++]+(int)Time.time);
        // Both arguments are ints, so the int overload returns 0 to 99. With prob 30, the values 0
        // to 29 pass, which is a 30% chance, and a prob of 100 or more always passes.
        float ran = Random.Range(0,100);
        // Wraps with Length, so randomIndex cycles 0..9 and every seed is used.
        randomIndex%=randomSeeds.Length;
        return ran < prob;
    }
}
