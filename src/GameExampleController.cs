/*
 * A minimal flow controller: Update acts only in Play, where holding the left button reports a win
 * through GamesManager.NextLevel and holding the right button reports a loss. Either outcome moves
 * the state away from Play, so each is reported once per round; NextLevel restores Play and Stop
 * parks the controller in Initialize.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class GameExampleController : MonoBehaviour {

	enum FlowStates
	{
		Initialize,
		Play,
		NextLevel, 
        Lose
	}

	private FlowStates nextState;

	public void Init()
	{
		nextState = FlowStates.Play;
		GameExampleGameData gameData = GamesManager.Instance.GetGameData<GameExampleGameData>();
	}

	void Update ()
	{
		// Outside Play, no input is read, which stops the win or loss from being reported again on
		// later frames.
		if (nextState != FlowStates.Play)
			return;

		// The win is checked first, so holding both buttons counts as a win.
		if (CheckVictoryCondition())
		{
			nextState = FlowStates.NextLevel;
			GamesManager.Instance.NextLevel();
		} else if (CheckLoseCondition())
        {
            nextState = FlowStates.Lose;
            GamesManager.Instance.LoseGame();
        }
	}

	private bool CheckVictoryCondition()
	{
        if (Input.GetMouseButton(0))
        {
            return true;
        }
		return false;
	}

    private bool CheckLoseCondition()
    {
        if (Input.GetMouseButton(1))
        {
            return true;
        }
		return false;
    }

    public void NextLevel()
    {
        nextState = FlowStates.Play;
    }

    public void Stop()
    {
        // you propably want to stop game related functionality when the games is over hence this initialize added here.
        nextState = FlowStates.Initialize;
    }

}
