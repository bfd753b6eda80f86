using UnityEngine;

/// <summary>
/// Trigger zone that hands any agent entering it to CatcherAutoDiscart, which pulls it toward this
/// object, and sets its drag.
/// </summary>
public class CatcherDiscarter : MonoBehaviour
{

    public float atractionForce;
    public float newDrag;

    void OnTriggerEnter(Collider other)
    {
        // The entering collider must have a Rigidbody; an agent entering again keeps its one
        // pulling component.
        var discart = other.gameObject.GetComponent<CatcherAutoDiscart>();
        if (discart == null)
            discart = other.gameObject.AddComponent<CatcherAutoDiscart>();
        discart.Init(this.gameObject, atractionForce);
        other.GetComponent<Rigidbody>().drag = newDrag;

        var aSource = GetComponent<AudioSource>();
        if (aSource)
            aSource.Play();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
