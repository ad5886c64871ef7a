/*
 * Debug helper: an OnGUI button tweens go to a fixed world position over two seconds.
 */
using UnityEngine;
using DG.Tweening;
public class Test : MonoBehaviour
{
    public GameObject go;
    // Use this for initialization
    void Start()
    {

    }
    void OnGUI()
    {
        if (GUILayout.Button("do"))
        {
            go.transform.DOMove(new Vector3(0.55f, 1.99f, 2.33f), 2);
        }
    }
}
