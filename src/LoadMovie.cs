/*
 * Loads the Homepage scene as soon as this object starts.
 */
using UnityEngine;

public class LoadMovie : MonoBehaviour
{
    void Awake()
    {

    }
	
    void Start()
    {
        Application.LoadLevel ("Homepage");
    }
    void Update()
    {
    }
}
