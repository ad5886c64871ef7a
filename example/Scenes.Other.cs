// The shop, the language store and the help carousel, built as their scene files hold them.
using System;
using I2.Loc;
using SIS;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers three scenes as lambdas: Shop, Buy and Help.
        /// </summary>
        static partial void RegisterOther()
        {
            Engine.RegisterScene("Shop", () =>
            {
                // A single group "mats" with four products, mat_land, mat_sky, mat_ocean and
                // mat_vehicles, each priced "$2.99". The group is added to IAPManager before any
                // UI is built.
                IAPGroup group = new IAPGroup { id = "mats", name = "Mats" };
                foreach (string world in new[] { "land", "sky", "ocean", "vehicles" })
                {
                    group.items.Add(new IAPObject { id = "mat_" + world, title = world, price = "$2.99" });
                }
                Kit.Add<IAPManager>("IAPManager").IAPs.Add(group);
                RectTransform canvas = Kit.Ui("Canvas").GetComponent<RectTransform>();
                canvas.gameObject.AddComponent<Canvas>();
                // The canvas is sized 1920 by 1080.
                canvas.sizeDelta = new Vector2(1920, 1080);
                ShopManagers shop = Kit.Add<ShopManagers>("ShopManagers", canvas);
                shop.gameObject.AddComponent<Timers>();
                Kit.Image("Background", canvas);
                // The Return button is handed to ShopManagers without a listener, while Restore
                // calls ReBuy.
                shop.btnReturn = Kit.Button("Return", canvas);
                Kit.Button("Restore", canvas, shop.ReBuy);
                RectTransform panel = Kit.Ui("ItemPanel", canvas).GetComponent<RectTransform>();
                panel.sizeDelta = new Vector2(1200, 900);
                panel.localPosition = new Vector3(0, -90, 0);
                GameObject list = Kit.Ui("ItemList", Kit.Ui("Viewport", panel).transform);
                list.transform.localPosition = new Vector3(0, 200, 0);
                list.GetComponent<RectTransform>().sizeDelta = new Vector2(1200, 0);
                GridLayoutGroup grid = list.AddComponent<GridLayoutGroup>();
                grid.startAxis = GridLayoutGroup.Axis.Vertical;
                grid.spacing = new Vector2(0, 20);
                // The list's grid starts disabled, and a UIPanelStretch sits on the same object
                // with a maximum cell width of 1100.
                grid.enabled = false;
                UIPanelStretch stretch = list.AddComponent<UIPanelStretch>();
                stretch.maxCellSizeX = 1100;
                stretch.redSprite = Kit.Sprite("red");
                // Builds one item for each product, named by its id and holding Body/Title,
                // Body/Info with Description, Price and Tag, Body/buyButton, a hidden
                // Body/dayinButton and an Icon. Every buyButton calls the same Start_Buy, and a
                // path such as "mat_sky/Body/buyButton" picks one out through Host.Get.
                foreach (IAPObject product in group.items)
                {
                    Transform item = Kit.Ui(product.id, list.transform).transform;
                    Transform body = Kit.Ui("Body", item).transform;
                    Kit.Text("Title", body, product.title);
                    Transform info = Kit.Ui("Info", body).transform;
                    Kit.Text("Description", info);
                    Kit.Text("Price", info, product.price);
                    Kit.Button("Tag", info);
                    Kit.Button("buyButton", body, shop.Start_Buy);
                    Kit.Button("dayinButton", body, shop.Printer).gameObject.SetActive(false);
                    Kit.Image("Icon", item);
                }
                shop.iapitemParent = list.transform;
                shop.waitPhoto = Kit.Image("WaitPhoto", canvas);
                shop.rebuy_Window = Kit.Image("RestoreWindow", canvas);
                // The wait and restore windows both start closed at scale zero.
                shop.waitPhoto.transform.localScale = shop.rebuy_Window.transform.localScale = Vector3.zero;
                shop.rebuy_text = Kit.Text("RestoreText", shop.rebuy_Window.transform);
                shop.rebuy_text.gameObject.AddComponent<Localize>();
            });

            Engine.RegisterScene("Buy", () =>
            {
                Transform canvas = Kit.Ui("Canvas").transform;
                Buy buy = Kit.Add<Buy>("Buy", canvas);
                // Three panels: choose, confirm and done. Only the first stays active, because the
                // last two lines of this builder hide the others.
                buy.panels = new[] { Kit.Ui("ChosePanel", canvas), Kit.Ui("BuyPanel", canvas), Kit.Ui("OpenPanel", canvas) };
                Transform chose = buy.panels[0].transform;
                Func<string, GameObject> root = name =>
                {
                    GameObject r = Kit.Ui(name, chose);
                    // Each root holds ten buttons, Button0 to Button9, so the three roots share
                    // these child names and need a path such as "Bought/Button3".
                    for (int i = 0; i < 10; i++)
                    {
                        Kit.Button("Button" + i, r.transform);
                    }
                    return r;
                };
                buy.buyedrootobj = root("Bought");
                buy.tobuyrootobj = root("All");
                buy.tochoseobj = root("Chosen");
                buy.toptext = Kit.Text("Top", chose);
                buy.txt_setting = Kit.Text("Setting", chose);
                buy.buyedtext = Kit.Text("BoughtTitle", chose);
                buy.notbuyedtext = Kit.Text("AllTitle", chose);
                Transform voices = Kit.Ui("Voices", chose).transform;
                // One toggle for each voice language, in the order en, zh, es, ko. Each toggle is
                // named Button plus the enum's integer value and holds a Button0/Text label.
                buy.togList = Array.ConvertAll(new[] { Langue.en, Langue.zh, Langue.es, Langue.ko }, l =>
                {
                    Toggle t = Kit.Toggle("Button" + (int)l, voices);
                    Kit.Text("Text", Kit.Ui("Button0", t.transform).transform);
                    return t;
                });
                buy.txt_share_setting = Kit.Text("ShareTitle", chose);
                buy.tog_share_en = Kit.Toggle("ShareEn", chose);
                buy.tog_share_zh = Kit.Toggle("ShareZh", chose);
                buy.tog_no = Kit.Toggle("ShareNo", chose);
                // Each share image is the Image on its own toggle.
                buy.tog_img_en = buy.tog_share_en.GetComponent<Image>();
                buy.tog_img_zh = buy.tog_share_zh.GetComponent<Image>();
                buy.disableSprite = Kit.Sprite("disable");
                buy.disableTip = Kit.Text("DisableTip", chose);
                Kit.Button("Close", chose, buy.Close);
                buy.decidetext = Kit.Text("Decide", buy.panels[1].transform);
                // Yes and No sit on the confirm panel, and OK sits on the done panel.
                Kit.Button("Yes", buy.panels[1].transform, buy.Buying);
                Kit.Button("No", buy.panels[1].transform, buy.CancelBuying);
                buy.buyoktext = Kit.Text("BuyOk", buy.panels[2].transform);
                Kit.Button("OK", buy.panels[2].transform, buy.BuyingOK);
                buy.panels[1].SetActive(false);
                buy.panels[2].SetActive(false);
            });

            Engine.RegisterScene("Help", () =>
            {
                Transform canvas = Kit.Ui("Canvas").transform;
                HelpScene help = Kit.Add<HelpScene>("HelpScene", canvas);
                help.helpGroud = Kit.Image("Background", canvas);
                help.Iosback = Kit.Sprite("help_ios");
                help.Andorback = Kit.Sprite("help_android");
                help.crile = Kit.Image("Pages", canvas);
                // Four pages laid out in a grid of 1280 by 720 cells.
                help.crile.gameObject.AddComponent<GridLayoutGroup>().cellSize = new Vector2(1280, 720);
                for (int i = 0; i < 4; i++)
                {
                    Kit.Image("Page" + i, help.crile.transform);
                }
                // The Left, Right and Back buttons are handed over without listeners.
                help.left = Kit.Button("Left", canvas);
                help.right = Kit.Button("Right", canvas);
                help.btn_back = Kit.Button("Back", canvas);
                // help.buy is the Localize on the BuyTip text, not the Text itself.
                help.buy = Kit.Text("BuyTip", canvas).gameObject.AddComponent<Localize>();
            });
        }
    }
}
