/*
 * Runs one level of a card-matching memory game. Init, run as a coroutine, builds the level scene,
 * sets up the timer and deals card aspects onto objects tagged "Target", then leaves the state at
 * Initialize. The first click starts a reveal that shows every pending card for the level's show
 * time, then switches to Play and starts the timer. During play, CardClicked collects cards and
 * CardFlipped compares them once AmountOfEqualCards are held, scheduling them to be removed or
 * hidden. Update watches for an empty pending list (win) or the timer ending (lose) and hands off
 * to GamesManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MemoryController : MonoBehaviour {

    public int AmountOfEqualCards = 2;
    public enum MemoryAgentFlipResponse {None, GoodPair, WrongPair}

    private enum FlowStates{ Initialize, Play, NextLevel, Lose}

    /// <summary>
    /// Seeds are used in turn by getRandomCasted, each added to the whole seconds of Time.time.
    /// </summary>
    static private int[] randomSeeds = { 54, 1, 85, 90, 33, 23, 123, 78, 43, 34};
    /// <summary>
    /// Static, so the position in the seed cycle is shared by all instances and carries over
    /// between levels.
    /// </summary>
    static private int randomIndex = 0;

    private FlowStates nextState;

    /// <summary>
    /// Cards clicked in the current turn, never more than AmountOfEqualCards.
    /// </summary>
    private List<MemoryAgent> flippedCards;
    /// <summary>
    /// Cards still on the board; the level is won when this list is empty.
    /// </summary>
    private List<MemoryAgent> pendingCards;

    private GameObject currentGameScene;

    private bool runoutTime = false;
    private TimerUI timer = null;

    private bool firstTimeShowed = true;

    // Use this for initialization
    public IEnumerator Init () {
        MemoryGameData gameData = GamesManager.Instance.GetGameData<MemoryGameData>();
        MemoryGame curGame = GamesManager.Instance.GetCurrentGame<MemoryGame>();

        
        // Destroy takes effect only after the current frame's updates, so waiting keeps the old
        // scene's Target objects out of the search in GenerateAgentsPosition.
        if (currentGameScene != null) {
            Destroy(currentGameScene);
            yield return new WaitForEndOfFrame();
        }

        flippedCards = new List<MemoryAgent>();
        pendingCards = new List<MemoryAgent>();

        Transform parentTrans = curGame.gameObj.transform;

        currentGameScene = GameObject.Instantiate(curGame.scenes[gameData.currentLevel]);
        currentGameScene.transform.SetParent(parentTrans, false);
        currentGameScene.SetActive(true);
       
        runoutTime = false;

        timer = GamesManager.Instance.currentGame.GetGameCanv().GetComponentInChildren<TimerUI>();
        // EndTime is the callback for running out of time; it sets the flag that
        // CheckLoseCondition reads.
        timer.Init(gameData.TotalTimeLvl[gameData.currentLevel], EndTime);
      
        GenerateAgentsPosition();

        firstTimeShowed = true;

        //	sfx
        AudioSource aSource = curGame.gameObj.GetComponent<AudioSource>();
        if (aSource)
        {
            aSource.clip = curGame.backGroundClip;
            aSource.Play();
        }


        // Initialize stops Update's win and lose checks and makes the next click start the reveal.
        nextState = FlowStates.Initialize;
       
    }
	
	// Update is called once per frame
	void Update () {
        // The state is changed before each routine starts, so a win or a loss starts its routine
        // only once.
        if (nextState != FlowStates.Play) return;
        if (CheckVictoryCondition())
        {
            nextState = FlowStates.NextLevel;
            GamesManager.Instance.ManagerLoader.StartCoroutine(NextLevelRoutine());
			
		} else if (CheckLoseCondition())
        {
            nextState = FlowStates.Lose;
            GamesManager.Instance.ManagerLoader.StartCoroutine(LoseRoutine());
		}
	}

    private void EndTime()
    {
        runoutTime = true;
        timer.StopTimer();
    }

    IEnumerator NextLevelRoutine()
    {
        
        AudioSource aSource = GetComponent<AudioSource>();
        if (aSource)
        {
            aSource.clip = GamesManager.Instance.GetCurrentGame<MemoryGame>().nextLevelClip;
            aSource.Play();
        }
        
        yield return new WaitForSeconds(3f);
        GamesManager.Instance.NextLevel(null);
    }

    IEnumerator LoseRoutine()
    {
        
        AudioSource aSource = GetComponent<AudioSource>();
        if (aSource)
        {
            aSource.clip = GamesManager.Instance.GetCurrentGame<MemoryGame>().runOutTimeClip;
            aSource.Play();
        }
         
        yield return new WaitForSeconds(3f);
        GamesManager.Instance.LoseGame(null);
    }

    private bool CheckVictoryCondition()
    {
        // Stopping the timer here keeps it from counting down during the three-second wait before
        // the next level.
        if (pendingCards.Count <= 0) { timer.StopTimer(); return true; }
        return false;
    }

    private bool CheckLoseCondition()
    {
        return runoutTime;
    }

    public void NextLevel()
    {
        GamesManager.Instance.ManagerLoader.StartCoroutine(Init());
    }

    public void Stop () {
        // Back in Initialize, Update checks nothing, and clicks flip no card unless
        // firstTimeShowed is still set.
        nextState = FlowStates.Initialize;
    }

	public bool CardClicked (MemoryAgent agent) {
        switch (nextState) {
            case FlowStates.Initialize:
                // While initializing, the first click starts the reveal instead of flipping a
                // card; nextState stays Initialize until the reveal ends, and the reveal clears
                // firstTimeShowed at once, so later clicks start no other reveal.
                if (firstTimeShowed) GamesManager.Instance.ManagerLoader.StartCoroutine(FirstShowCorroutine());
                return false;
        }
        // Once AmountOfEqualCards are held, further clicks are refused until CardFlipped clears
        // the list.
        if (flippedCards.Count < AmountOfEqualCards) {
            flippedCards.Add(agent);
            return true;
        }
        return false;
    }

    public MemoryAgentFlipResponse CardFlipped() {
        if(flippedCards.Count < AmountOfEqualCards || firstTimeShowed) return MemoryAgentFlipResponse.None;

        bool itsEqual = true;
        MemoryAgentFlipResponse flipResponse = MemoryAgentFlipResponse.GoodPair;
        // Each card is compared with the one before it, so all must share one CardIndex; for
        // indices 2, 2, 3 the check fails at i = 2 and gives WrongPair.
        for(int i = 1; i < flippedCards.Count && itsEqual; i++) {
            if(flippedCards[i].CardIndex != flippedCards[i-1].CardIndex) {
                itsEqual = false;
                flipResponse = MemoryAgentFlipResponse.WrongPair;
            }
        }
        

        foreach(MemoryAgent agent in flippedCards) {
            GamesManager.Instance.ManagerLoader.StartCoroutine(WaitForHideCorroutine(agent, itsEqual));
        }

        // Clearing now, before the hide coroutines finish, lets the next clicks be accepted during
        // the 1.3-second wait.
        flippedCards.Clear();

        return flipResponse;
    }

    public void GenerateAgentsPosition() {
        List<GameObject> parentList = new List<GameObject>();
        foreach (GameObject target in GameObject.FindGameObjectsWithTag("Target"))
        {
            parentList.Add(target);
        }
	
		// Each aspect takes AmountOfEqualCards spots, e.g. 6 spots give 2 aspects times 3 cards.
		int createNumber = parentList.Count / AmountOfEqualCards;
	
		// Aspects needs at least createNumber entries. Spots left over are never filled: 7 spots
		// with pairs give 3 aspects and one empty spot.
		for (int i = 0; i < createNumber; i++){
			GameObject toCopy = GamesManager.Instance.GetCurrentGame<MemoryGame>().Aspects[i];
            for (int j = 0; j < AmountOfEqualCards; j++)
            {
                // Every remaining spot, 0..Count-1, is drawn with the same chance as the list shrinks.
                int rIndex = (int)getRandomCasted(0, parentList.Count);
                MemoryAgent agent = parentList[rIndex].GetComponentInChildren<MemoryAgent>();
                GameObject.Instantiate(toCopy, agent.Aspect.transform, false);
                agent.CardIndex = i;
                pendingCards.Add(agent);
                // Removing the used spot keeps any spot from getting two cards.
                parentList.Remove(parentList[rIndex]);

            }

        }

    }

    private float getRandomCasted(float min, float max) {
        // The generator is reseeded on every call, so equal seeds within the same second give the
        // same draw.
        Random.InitState(randomSeeds[randomIndex++] + (int)Time.time);
        // The int overload leaves max out, so a whole number min..max-1 comes back.
        float returnValue = Random.Range((int)min, (int)max);
        // With 10 seeds the index cycles 0..9.
        randomIndex %= randomSeeds.Length;
        return returnValue;
    }

    private IEnumerator WaitForHideCorroutine(MemoryAgent agent, bool deletingCard) {
        
        // Matched cards leave pendingCards only after this pause, so a win is detected once the
        // last pair's coroutines end.
        yield return new WaitForSeconds(pendingCards.Count > 0 ? 1.3f : 0f);
        if (deletingCard) agent.DeleteCardCorrect();
        else agent.HideCardAgain();
        if (deletingCard) pendingCards.Remove(agent);
    }

    private IEnumerator FirstShowCorroutine()
    {
        MemoryGameData gameData = GamesManager.Instance.GetGameData<MemoryGameData>();

        foreach (MemoryAgent agent in pendingCards)
        {
            agent.ShowCard();
        }
        firstTimeShowed = false;
        yield return new WaitForSeconds(gameData.ShowTimeLvl[gameData.currentLevel]);
        // Play begins only after the show time, and the timer starts then, so the reveal does not
        // use up level time.
        nextState = FlowStates.Play;
        
        timer.StartTimer();
        foreach (MemoryAgent agent in pendingCards)
        {
            agent.ActivateReleaseAspectAutoPlay();
            agent.HideCardAgain();
        }
    }
    
}
