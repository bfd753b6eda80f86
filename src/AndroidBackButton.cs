/*
 * Handles the back key each frame: it plays the object's AudioSource if there is one, then runs
 * the callback registered for the active scene's build index, or quits the application when no
 * callback is registered.
 */
using UnityEngine;

using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class AndroidBackButton : Singleton<AndroidBackButton>
{
    /// <summary>
    /// Keyed by scene build index. While this is null, every back press quits.
    /// </summary>
    Dictionary<int, Action> callbackReferences;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AudioSource audio = GetComponent<AudioSource>();
            if (audio != null)
                audio.Play();

            Action callback = GetBackCallback();

            if (callback != null)
                callback();
            else
                Application.Quit();
        }
    }

    public void Init(Dictionary<int, Action> callbackReferences = null)
    {
        this.callbackReferences = callbackReferences;
    }

    Action GetBackCallback()
    {
        if (callbackReferences != null && callbackReferences.ContainsKey(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex))
            return callbackReferences[UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex];
        else
            return null;
    }

    /// <summary>
    /// Exceptions are swallowed, so a missing Game Controller object or QRMenuDecoder component
    /// leaves nothing changed.
    /// </summary>
    public static void CleanBackButton()
    {
        try
        {
            GameObject.Find("Game Controller").GetComponent<QRMenuDecoder>().currentBackButton = null;
        }
        catch
        {

        }
    }
}
