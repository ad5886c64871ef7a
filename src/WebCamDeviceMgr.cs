/*
 * Feeds the device camera into a WebCamTexture shown on the showCam renderer and captures a
 * centered screen region for barcode decoding with ZXing. Start sizes the capture rectangle from
 * where leftBottom and rightTop project on screen, starts the camera and fixes the display scale
 * two frames later. StartScanOnce raises grab, and the next OnPostRender of this camera copies
 * that region into a texture and builds BinaryBitmap. OnEnable and OnDisable resume and pause the
 * feed.
 */
using UnityEngine;
using System.Collections;
using ZXing;
using ZXing.Common;

//***************************
//说明：
//  这个管理器中可以获取web摄像头对象、web摄像头缓冲帧数据
//  主要用在二维码、条形码扫描上
//非常容易使用：
//  1.将WebCamDeviceMgr.cs绑定到相机上，这个相机就会作为扫描相机（注意：WebCamDevie拍摄到的画面会显示到showCam面片上）
//  2.在需要启动扫描的地方调用  StartCoroutine(WebCamDeviceMgr.Instance.StartScanOnce()); 即可
//  3.扫描的结果会存储在 WebCamDeviceMgr.Instance.BinaryBitmap 中，你可以直接使用这个二维码图像，也可以解析成string
//***************************

//Web摄像头视频缓冲区数据加载  并显示到一个面片上
public class WebCamDeviceMgr : MonoBehaviour
{
    public static WebCamDeviceMgr Instance { get; private set; }

    public Renderer showCam;
    public RectTransform leftBottom;
    public RectTransform rightTop;
    public Renderer displayScanPic;//试验的时候显示被扫描提取出的图片

    public Texture tex;
    public bool bShowTex;

    public BinaryBitmap BinaryBitmap { get; private set; }

    private bool grab;

    private Rect rectScane;
    int width;
    int height;
    private WebCamTexture webcamTexture;

    //是否同时有前置和后置摄像头
    public static bool HasMoreCamera()
    {
        WebCamDevice[] devices = WebCamTexture.devices;

        bool back = false;
        bool front = false;

        foreach (var device in devices)
        {
            if (device.isFrontFacing)
            {
                front = true;
            }
            else
            {
                back = true;
            }
        }

        // True only when at least one front-facing device and at least one other device exist;
        // with no devices the result is false.
        if (front && back)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void SwitchCam_KuDan()
    {
        if (HasMoreCamera() == false)
        {
            return;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Playback starts again when the object is enabled after OnDisable stopped it.
    /// </summary>
    void OnEnable()
    {
        if (webcamTexture != null && !webcamTexture.isPlaying)
        {
            webcamTexture.Play();
        }
    }

    void OnDisable()
    {
        if (webcamTexture != null && webcamTexture.isPlaying)
        {
            webcamTexture.Stop();
        }
    }

    //启动摄像头
    void Start()
    {
        Camera cam = GetComponent<Camera>();
        Vector3 pos1 = cam.WorldToScreenPoint(leftBottom.position);
        Vector3 pos2 = cam.WorldToScreenPoint(rightTop.position);

        // Only the markers' on-screen size is kept. For example, markers at (300, 200) and (700,
        // 600) give 400×400, and on a 1080×1920 screen the rect becomes (340, 760, 400, 400),
        // centered wherever the markers are.
        width = (int)(pos2.x - pos1.x);
        height = (int)(pos2.y - pos1.y);

        print("width: " + width + "  height: " + height);
        Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);

        rectScane = new Rect(center.x - (width / 2), center.y - (height / 2), width, height);

        webcamTexture = new WebCamTexture();
        //设置图片给画布平面作为背景
        showCam.material.mainTexture = webcamTexture;
        webcamTexture.Play();

        StartCoroutine(SetCamWidthNextFrame());
    }

    //webcamTexture的宽高要等数据加载后才有值， 因此必须延迟几帧再调这个函数
    System.Collections.IEnumerator SetCamWidthNextFrame()
    {
        yield return null;
        yield return null;
        //设定视频随面片缩放
        Vector3 scale = showCam.transform.localScale;
        // A 1920×1080 screen with scale.y 1 gives x ≈ 1.788; a 1280×720 feed then gives y = 0.5625
        // × 1.788 ≈ 1.006, which keeps the feed's aspect.
        scale.x = (float)Screen.width / Screen.height * scale.y + 0.01f;
        scale.y = webcamTexture.height / (float)webcamTexture.width * scale.x;
        showCam.transform.localScale = scale;
    }

    //-------------------------------------------
    // 试验：将被扫描的图片显示出来
    private void OnGUI()
    {
        if (tex != null && bShowTex)
        {
            GUI.DrawTexture(rectScane, tex);
        }
    }

    //取数据帧
    void OnPostRender()
    {
        // Unity calls OnPostRender only on a component attached to a camera.
        if (grab)
        {
            // The flag is cleared first, so each request yields one capture.
            grab = false;
            Texture2D image = new Texture2D(width, height);
            // Reads from the render target that was just drawn, at this rect in screen pixels.
            image.ReadPixels(rectScane, 0, 0);
            image.Apply();

            // The previous capture is destroyed when this one replaces it, to stop textures
            // piling up.
            Destroy(displayScanPic.material.mainTexture);
            displayScanPic.material.mainTexture = image;
            //从截取的图像中提取Binarizer类
            BinaryBitmap = new BinaryBitmap(new HybridBinarizer(new RGBLuminanceSource(image.GetRawTextureData(), width, height, RGBLuminanceSource.BitmapFormat.ARGB32)));
        }
    }

    //停止扫描
    public void StopCam()
    {
        // Throws if called before Start has created the texture.
        webcamTexture.Stop();
        print(webcamTexture.width + " " + webcamTexture.height);
    }

    //执行一次扫描
    public IEnumerator StartScanOnce()
    {
        grab = true;
        // The one-frame wait lets this camera render once with grab set, so the BinaryBitmap read
        // afterwards holds the new capture.
        yield return null;
    }

    //在当前开启扫描的情况下， 扫描二维码（执行一次）
    public IEnumerator QRscanExample()
    {
        yield return StartCoroutine(Instance.StartScanOnce());
        BinaryBitmap binBibmap = Instance.BinaryBitmap;
        // Skips decoding when nothing has been captured yet.
        if (null != binBibmap && binBibmap.Width > 0)
        {
            MultiFormatReader reader = new MultiFormatReader();
            Result result = reader.decode(binBibmap);
            string qrcode = string.Empty;
            // Only a non-null result gives text; otherwise qrcode stays empty.
            if (null != result)
            {
                string qrInfoStr = result.Text;
                qrcode = qrInfoStr.Trim();
            }
        }
    }
}
