/*
 * Swaps the attached Image's sprite to one of four stamp pictures (land, sky, ocean, vehicles),
 * with one public method each. The Image is fetched in Start, so these calls need Start to have
 * run.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrintPicOnIOS : MonoBehaviour
{
    [SerializeField]
    private Sprite sprLand;
    [SerializeField]
    private Sprite sprSky;
    [SerializeField]
    private Sprite sprOcean;
    [SerializeField]
    private Sprite sprVehicles;
    Image imgPrint;
    // Use this for initialization
    void Start()
    {
        imgPrint = GetComponent<Image>();
    }

    public void Stamp_land()
    {
        imgPrint.sprite = sprLand;
    }

    public void Stamp_sky()
    {
        imgPrint.sprite = sprSky;
    }

    public void Stamp_ocean()
    {
        imgPrint.sprite = sprOcean;
    }

    public void Stamp_vehicles()
    {
        imgPrint.sprite = sprVehicles;
    }
}
