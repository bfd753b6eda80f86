/*
 * Abstract contract for a game: load it as a coroutine, show or hide it, start and stop it, expose
 * its data and advance levels.
 */
using System.Collections;
using UnityEngine;

public abstract class IGame : UnityEngine.Object {

    /// <summary>
    /// Progress bar used by subclasses while loading.
    /// </summary>
    protected PercentageLoader loadBar;

    public abstract IEnumerator LoadGame (AssetBundle myLoadedAssetBundle, MonoBehaviour owner);
	public abstract GameObject GetGameCanv ();
	public abstract GameObject GetGameObj ();
	public abstract void SetActive (bool activate);
	public abstract void StartGame ();
	public abstract void StopGame ();
	public abstract IGameData GetGameData ();
    public abstract IEnumerator nextLevel(string victoryText = null);
}
