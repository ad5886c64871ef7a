/*
 * Creates the shadow panel from the NomalShadPanel prefab on the first request and hands back that
 * same cached instance on later calls; Start publishes the static instance and clears the cache.
 */
using UnityEngine;

public class ShadowFactory : MonoBehaviour
{
    public static ShadowFactory sInstance = null;
    public GameObject NomalShadPanel;
    public GameObject OutCardShadPanel;
    public GameObject mShadPanel;

    private void Start() {
        sInstance = this;
        mShadPanel = null;
    }

    public GameObject GetShadowPanel() {
        if (mShadPanel == null) {
            Debug.LogError("GetShadowPanel");
                mShadPanel = Instantiate(NomalShadPanel);
        }
        return mShadPanel;
    }
}
