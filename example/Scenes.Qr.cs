// The CheckQRCode scene: the activation page that scans the QR key with the phone camera.
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static partial void RegisterQr()
        {
            Engine.RegisterScene("CheckQRCode", () =>
            {
                Kit.Add<EventSystem>("EventSystem");
                // The scan camera looks down +z at the preview quad (fills the screen height at 10);
                // the corner markers at 9 span a 900 x 900 pixel scan frame.
                Camera cam = Kit.Add<Camera>("ScanCamera");
                cam.tag = "MainCamera";
                WebCamDeviceMgr mgr = cam.gameObject.AddComponent<WebCamDeviceMgr>();
                // The camera feed quad sits at z 10 with scale 11.55, and the scan picture sits
                // just in front of it at z 9.5 with scale 1.
                mgr.showCam = Quad("CamQuad", cam.transform, new Vector3(0, 0, 10), 11.55f);
                mgr.displayScanPic = Quad("ScanPic", cam.transform, new Vector3(0, 0, 9.5f), 1);
                Transform frame = Kit.Ui("ScanFrame", cam.transform).transform;
                // The two markers mirror each other through the frame's centre, 8.66 units apart
                // on each axis.
                mgr.leftBottom = Marker("LeftBottom", frame, -4.33f, -4.33f);
                mgr.rightTop = Marker("RightTop", frame, 4.33f, 4.33f);

                Transform canvas = Kit.Ui("Canvas").transform;
                canvas.gameObject.AddComponent<Canvas>();
                canvas.gameObject.AddComponent<GraphicRaycaster>();
                // The login component sits on the canvas object and is given its texts and two
                // return buttons.
                CheckQrCodeLogin login = canvas.gameObject.AddComponent<CheckQrCodeLogin>();
                login.scantip = Kit.Text("scantip", canvas, "Put the QR code inside the frame");
                login.returnbtn = Kit.Button("returnbtn", canvas);
                login.returnbtn1 = Kit.Button("returnbtn1", canvas);
                login.wait_label = Kit.Text("wait_label", canvas);
                login.wait_label.gameObject.AddComponent<Localize>();
                // The waiting label starts hidden.
                login.wait_label.gameObject.SetActive(false);

                Debug_QR debug = canvas.gameObject.AddComponent<Debug_QR>();
                // The BtnRestQR button calls the Debug_QR component on the canvas.
                Kit.Button("BtnRestQR", canvas, debug.BtnRestQR);
            });
        }

        static Renderer Quad(string name, Transform parent, Vector3 pos, float size)
        {
            // A MeshRenderer on a new object under parent, placed at pos and scaled to size on x
            // and y, with z kept at 1.
            MeshRenderer r = Kit.Add<MeshRenderer>(name, parent);
            r.transform.localPosition = pos;
            r.transform.localScale = new Vector3(size, size, 1);
            return r;
        }

        static RectTransform Marker(string name, Transform parent, float x, float y)
        {
            Image i = Kit.Image(name, parent);
            i.transform.localPosition = new Vector3(x, y, 9);
            // The cast holds because Kit.Image creates its object through Kit.Ui, which always
            // adds a RectTransform.
            return (RectTransform)i.transform;
        }
    }
}
