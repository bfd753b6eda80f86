/*
 * Ends the tutorial by hiding the name box, showing a loading image with a sprite loaded from
 * Resources, then loading the Menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class controlVideoTutorial : MonoBehaviour
{

    public GameObject NameBox;
    public GameObject loadingImage;
    public Image page;

    void Start()
    {

    }

    public void endTutorial()
    {
        NameBox.SetActive(false);
        loadingImage.SetActive(true);

        page.sprite = Resources.Load<Sprite>("Sprites/cargando");

        Application.LoadLevel("Menu");
    }
}
