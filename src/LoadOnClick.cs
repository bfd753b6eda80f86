using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>A button that loads a scene by its build index.</summary>
public class LoadOnClick : MonoBehaviour
{
    public void LoadScene(int level)
    {
        SceneManager.LoadScene(level);
    }
}
