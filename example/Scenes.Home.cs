// Scene Homepage: Homepage_UGUI with its panels, DropMe, the blacklist manager, and the play-time lock kept across loads.
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers the Build method under the scene name "Homepage".
        /// </summary>
        static partial void RegisterHome()
        {
            Engine.RegisterScene("Homepage", HomeScene.Build);
        }

        static class HomeScene
        {
            /// <summary>
            /// Builds the home page under a single canvas: the Homepage_UGUI root with its looping
            /// 60-long music, the world and mode buttons, the windows (all closed at scale zero),
            /// the settings switches and the screen-fit helpers. Last it builds a second root
            /// canvas for the play-time lock.
            /// </summary>
            internal static void Build()
            {
                Kit.Add<EventSystem>("EventSystem");
                Transform canvas = Canvas("Canvas");
                GameObject go = Kit.Ui("Homepage_UGUI", canvas);
                go.tag = "homepageobj";
                AudioSource music = go.AddComponent<AudioSource>();
                music.clip = Kit.Clip("bgm", 60);
                music.loop = true;
                Homepage_UGUI home = go.AddComponent<Homepage_UGUI>();
                Transform h = go.transform;
                home.uiroot = canvas.gameObject;
                home.bu = Kit.Clip("bu");
                home.shop = Kit.Sprite("shop");

                GridLayoutGroup grid = Kit.Ui("worlds", h).AddComponent<GridLayoutGroup>();
                // Listeners run in the order given, so each world button first changes the loader
                // and then plays the click sound.
                B("land", grid.transform, 0, 0, home.ChangeLoader_toLand, home.PlaySound);
                B("sky", grid.transform, 0, 0, home.ChangeLoader_toSky, home.PlaySound);
                B("ocean", grid.transform, 0, 0, home.ChangeLoader_toOcean, home.PlaySound);
                B("vehicles", grid.transform, 0, 0, home.ChangeLoader_toCity, home.PlaySound);
                B("qr", h, 0, -300, home.ChangeLoaderQ, home.PlaySound);
                B("pet", h, 200, -300, home.ChangeLoaderP, home.PlaySound);
                // The home, discover and explore buttons get no sound listener.
                B("home", h, -200, -300, home.ChangeLoaderH);
                B("discover", h, 400, -400, home.Discover);
                B("explore", h, 600, -400, home.Explore);

                // The two start buttons: DropMe wires their clicks.
                Image pair = Kit.Image("StartPanel", h);
                DropMe drop = pair.gameObject.AddComponent<DropMe>();
                drop.containerImage = pair;
                // Each Image and the Button stored next to it sit on the same object: originlImage
                // and btn_Start are on Start, and receivingImage and btn_voice are on Voice.
                drop.originlImage = B("Start", pair.transform, -150, 0).GetComponent<Image>();
                drop.receivingImage = B("Voice", pair.transform, 150, 0).GetComponent<Image>();
                drop.highlightColor = Color.yellow;
                drop.btn_Start = drop.originlImage.GetComponent<Button>();
                drop.btn_voice = drop.receivingImage.GetComponent<Button>();
                drop.home_ugui = home;

                // The language and setting buttons are kept in locals because MainUI and
                // UI_matchWideScreen are handed them further down.
                Button language = B("btn_language", h, -800, 250, home.OpenLang, home.PlaySound);
                Button setting = B("btn_setting", h, -800, 100, home.OpenSet, home.PlaySound);
                home.btn_buy = B("btn_buy", h, 800, 100, home.ChangetoShop, home.PlaySound);
                home.btn_print = B("btn_print", h, 800, -50, home.ShowDayinye, home.PlaySound);
                home.btn_help = B("btn_help", h, 800, -200, home.PlayAnim);

                home.error_Tishi = Panel("error_Tishi", h);
                // Only the error text gets its localization term set here; the other Term texts
                // start with an empty text.
                Term("error_text", home.error_Tishi.transform).GetComponent<Localize>().mTerm = "erweima_jihuoshibai1";
                home.wifi = Panel("wifi", h);
                home.iswifi = Term("iswifi", home.wifi.transform);
                home.wifiTs = Term("wifiTs", home.wifi.transform);
                Shapes(home.wifi.transform);
                B("wifi_close", home.wifi.transform, 300, 200, home.CloseWifi);

                home.dayinye = Panel("dayinye", h);
                Transform print = home.dayinye.transform;
                PrintPicOnIOS pic = Kit.Image("preview", print).gameObject.AddComponent<PrintPicOnIOS>();
                foreach (string w in new[] { "Land", "Sky", "Ocean", "Vehicles" })
                {
                    // The sprites are set through Kit.Set, which reaches fields whatever their
                    // access: "Land" gives the field sprLand and the sprite print_land.
                    Kit.Set(pic, "spr" + w, Kit.Sprite("print_" + w.ToLower()));
                }
                // Each print button first calls the home page's stamp and then the preview's stamp
                // of the same world.
                B("print_land", print, 0, 0, home.Stamp_land, pic.Stamp_land);
                B("print_sky", print, 0, 0, home.Stamp_sky, pic.Stamp_sky);
                B("print_ocean", print, 0, 0, home.Stamp_ocean, pic.Stamp_ocean);
                B("print_vehicles", print, 0, 0, home.Stamp_vehicles, pic.Stamp_vehicles);
                B("share", print, 0, -200, home.Stamp);
                B("dayinye_close", print, 300, 200, home.CloseDayinye);

                home.propmtWindow = Panel("propmtWindow", h);
                B("toshop", home.propmtWindow.transform, 0, 0, home.ToShop);
                B("propmt_close", home.propmtWindow.transform, 300, 200, home.CLoseWindow);
                home.lauguageWindow = Panel("lauguageWindow", h);
                Kit.Image("list", home.lauguageWindow.transform);
                B("lang_close", home.lauguageWindow.transform, 300, 200, home.CloseLang);

                // Settings: its first child holds OFFManager; each switch is a knob on its background.
                home.set = Panel("set", h);
                OFFManager off = Kit.Ui("OFFManager", home.set.transform).AddComponent<OFFManager>();
                off.ceng_on = Kit.Sprite("ceng_on");
                off.ceng_off = Kit.Sprite("ceng_off");
                // Switch returns the background Image, and its out parameter writes the knob
                // straight into OFFManager's matching button field.
                off.runTime_ba = Switch("tracking", off, off.RunMove, out off.runTime_btn);
                off.card_ba = Switch("shadow", off, off.CardMove, out off.card_btn);
                off.asdie_ba = Switch("narration", off, off.AsdieMove, out off.asdie_btn);
                B("save", home.set.transform, -100, -200, home.SaveSet);
                B("cancel", home.set.transform, 100, -200, home.CloseSets);

                home.panel_collider = Kit.Image("panel_collider", h).gameObject;
                // The collider panel starts inactive, while the mask starts active.
                home.panel_collider.SetActive(false);
                home.mask = Kit.Image("mask", h).gameObject;

                MainUI ui = Kit.Ui("MainUI", h).AddComponent<MainUI>();
                // The Android setting button is the same btn_setting object that opens settings,
                // while the iOS buttons are separate objects with their own listeners.
                Kit.Set(ui, "btnSettingAndroid", setting);
                Kit.Set(ui, "btnSettingIOS", B("btn_setting_ios", h, -800, -50, home.OpenSet));
                Kit.Set(ui, "btnIAPIOS", B("btn_iap_ios", h, 800, 400, home.ChangetoShop));
                Kit.Set(ui, "btnPrintIOS", B("btn_print_ios", h, 800, 250, home.ShowDayinye));
                // The language_pos button has no listener.
                Kit.Set(ui, "languagePos", B("language_pos", h, -800, 400));
                Kit.Set(ui, "btnLanguage", language);
                UI_matchWideScreen wide = Kit.Ui("UI_matchWideScreen", h).AddComponent<UI_matchWideScreen>();
                wide.grid = grid;
                wide.tfLeftUI = new[] { language.transform, setting.transform };
                // Both screen sides get two elements: language and setting on the left, buy and
                // print on the right.
                wide.tfRightUI = new[] { home.btn_buy.transform, home.btn_print.transform };

                home.dialog_prefab = DialogPrefab();
                // The blacklist manager sits on a root object of its own, outside both canvases.
                Kit.Go("EveryPlayBlackListManager").AddComponent<EveryPlayBlackListManager>();

                // The play-time lock: a root canvas that keeps itself across loads.
                Transform lockRoot = Canvas("WindowsController");
                WindowsController windows = lockRoot.gameObject.AddComponent<WindowsController>();
                lockRoot.gameObject.AddComponent<ReventIndulgeSystemControl>();
                // The lock panel starts closed at scale zero and holds the three shapes and the
                // lockTs term.
                windows.chidren = Panel("lock", lockRoot);
                Shapes(windows.chidren.transform);
                windows.lockTs = Term("lockTs", windows.chidren.transform);
            }

            static Transform Canvas(string name)
            {
                // Created without a parent, so each canvas is a root object.
                GameObject go = Kit.Ui(name);
                go.AddComponent<Canvas>();
                go.AddComponent<GraphicRaycaster>();
                return go.transform;
            }

            static Button B(string name, Transform parent, float x, float y, params UnityAction[] calls)
            {
                Button b = Kit.Button(name, parent);
                // Only x and y come from the arguments; z is always 0.
                b.transform.localPosition = new Vector3(x, y, 0);
                foreach (UnityAction call in calls)
                {
                    // Listeners are added in array order, which is also the order they run on a
                    // click.
                    b.onClick.AddListener(call);
                }
                return b;
            }

            // A window that opens by a scale tween: closed at scale zero.
            static Image Panel(string name, Transform parent)
            {
                Image i = Kit.Image(name, parent);
                i.transform.localScale = Vector3.zero;
                return i;
            }

            static Text Term(string name, Transform parent)
            {
                Text t = Kit.Text(name, parent);
                // Adds a Localize next to the Text; the text itself starts empty.
                t.gameObject.AddComponent<Localize>();
                return t;
            }

            static void Shapes(Transform parent)
            {
                // Builds three images named Triangle, Circle and Square, in that order, each
                // carrying a Childsuo.
                foreach (string shape in new[] { "Triangle", "Circle", "Square" })
                {
                    Kit.Image(shape, parent).gameObject.AddComponent<Childsuo>();
                }
            }

            static Image Switch(string name, OFFManager off, UnityAction flip, out Image knob)
            {
                // The background is a button under OFFManager whose click calls flip, and it
                // starts with the ceng_off sprite.
                Image back = B(name, off.transform, 0, 0, flip).GetComponent<Image>();
                back.sprite = off.ceng_off;
                knob = Kit.Image("knob", back.transform);
                // The knob starts 30 units left of its background's centre.
                knob.transform.localPosition = new Vector3(-30, 0, 0);
                return back;
            }

            // The activation dialog prefab (Dialog in mode fromhome), kept inactive until instantiated.
            static GameObject DialogPrefab()
            {
                // A root object with no parent, so instances can be made from it.
                GameObject go = Kit.Image("dialog", null).gameObject;
                Dialog d = go.AddComponent<Dialog>();
                d.mode = Mode.fromhome;
                d.btn_ok = Kit.Button("ok", go.transform);
                d.btn_cancel = Kit.Button("cancel", go.transform);
                d.btn_URL = Kit.Button("url", go.transform);
                d.txt_title = Kit.Text("title", go.transform);
                // Both button labels are named "text", so in Host commands "ok/text" and
                // "cancel/text" tell them apart through the path match.
                d.txt_ok = Kit.Text("text", d.btn_ok.transform);
                d.txt_cancel = Kit.Text("text", d.btn_cancel.transform);
                go.SetActive(false);
                return go;
            }
        }
    }
}
