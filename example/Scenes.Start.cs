// Scenes of the start: the splash Logo, Movie, the loaders LoadAr and LoadQR, and the ad screen Ad with its updater.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static partial void RegisterStart()
        {
            Engine.RegisterScene("Logo", () =>
            {
                // The Logo scene is one canvas holding a single logo image, and AD_show goes on
                // that image's own object.
                Kit.Image("logo", Kit.Add<Canvas>("Canvas").transform).gameObject.AddComponent<AD_show>();
            });
            Engine.RegisterScene("Movie", () => Kit.Add<LoadMovie>("LoadMovie"));
            Engine.RegisterScene("LoadAr", () => Kit.Add<LoadAr>("LoadAr"));
            Engine.RegisterScene("LoadQR", () => Kit.Add<LoadQR>("LoadQR"));
            Engine.RegisterScene("Ad", () =>
            {
                Transform canvas = Kit.Add<Canvas>("Canvas").transform;
                // AdLoader_PZN is added to the AdImage object itself, so the GetComponent on the
                // next line reads the image on that same object; the button's click is routed to
                // ad.Open.
                AdLoader_PZN ad = Kit.Image("AdImage", canvas).gameObject.AddComponent<AdLoader_PZN>();
                ad.image = ad.GetComponent<Image>();
                ad.button = Kit.Button("AdButton", canvas, ad.Open);
                ad.button_image = ad.button.GetComponent<Image>();
                ad.button_text = Kit.Text("AdButtonText", ad.button.transform);
                ad.text = Kit.Text("AdDebug", canvas);

                // The downloader and its debug text hang under a second canvas of their own, apart
                // from the ad image and button.
                Transform keep = Kit.Add<Canvas>("DownloadCanvas").transform;
                Downloader_PZN down = Kit.Add<Downloader_PZN>("Downloader", keep);
                down.text = Kit.Text("DownloadDebug", keep);
            });
        }
    }
}
