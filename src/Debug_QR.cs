/*
 * Keeps the first registered instance as a singleton; its button handler replaces the shared
 * virtualDeviceId with a fresh random value and counts presses.
 */
using UnityEngine;
using DG.Tweening;

public class Debug_QR : MonoBehaviour
{
    public static Debug_QR Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }


    public static string virtualDeviceId;

    // Use this for initialization
    void Start()
    {
    }
    int pressCount = 0;
    public void BtnRestQR()
    {
        ++pressCount;
        // The integer overload of Random.Range excludes its upper bound, so the suffix always has
        // eight digits, from 10000000 to 89999999.
        virtualDeviceId = "did" + Random.Range(10000000, 90000000);
        print("virtualDeviceId: " + virtualDeviceId);
    }
}
