/*
 * Shows a count in a Text and remembers its start value for Reset. AllElementsWasted plays a sound
 * and turns the number red, and SetAmount or either Reset brings back the blue colour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Counter : MonoBehaviour {
	public Image imgCounterBackground;
	public Image imgCounterElement;
    public Text quantity;
	public AudioSource wrongSFX;
    private int startQuantity;
    private Color fenlevelColor = new Color(0.31372f, 0.7411f, 0.9215f);

    public void Init(int quantity)
    {
        startQuantity = quantity;
        this.quantity.text = quantity.ToString();
    }

    public void Reset()
    {
        quantity.text = startQuantity.ToString();
        quantity.color = fenlevelColor;
    }

    public void Reset(int quantity)
    {
        // Unlike Reset(), this replaces the remembered start value, so later Reset() calls restore
        // the new quantity.
        startQuantity = quantity;
        this.quantity.text = quantity.ToString();
        this.quantity.color = fenlevelColor;
    }

    public void SetAmount(int amount)
    {
        quantity.text = amount.ToString();
        quantity.color = fenlevelColor;
    }
    
    public void AllElementsWasted()
    {
		wrongSFX.Play ();
        quantity.color = new Color(1.0f, 0.0f, 0.0f);
    }  
}
