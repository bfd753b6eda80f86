using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The guide's logo on the AR camera's canvas, hidden while a game target is tracked. Only its
/// Image is switched, so the object stays active and GetComponentInChildren still finds it.
/// </summary>
public class FenlevelLogoBehavior : MonoBehaviour
{
    public void HideLogo()
    {
        GetComponent<Image>().enabled = false;
    }

    public void ShowLogo()
    {
        GetComponent<Image>().enabled = true;
    }
}
