/*
 * Waits one frame, then loads the CheckQRCode scene.
 */
using UnityEngine;
using System.Collections;

public class LoadQR : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return 0;
        Application.LoadLevel("CheckQRCode");
    }
    void Update()
    {
    }
}
