/*
 * Renders a camera into an off-screen texture at three times the requested size and writes it as
 * PNG or JPG under the scenes folder. Export saves numbered layer images in Export/<name>/ and
 * records each path in the singleton's list; ClearMulitpleLayerPath empties that list and resets
 * the counter. Capture saves into ScreenShot/ with a 2D or 3D suffix and, in a WebGL portal
 * session, sends the file path to the server. The component attaches itself to the
 * CameraController's object on first use so it can run its end-of-frame coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenshotHandler : MonoBehaviour
{
    public static ScreenshotHandler instance
    {
        get
        {
            if(_instance == null)
            {
                // Created lazily and added to the camera controller's object, so
                // CameraController.self must exist before anything reaches instance.
                _instance = CameraController.self.gameObject.AddComponent<ScreenshotHandler>();
            }
            return _instance;
        }
    }

    public static string EXPORT_PATH = "Export/";
    public static string SCREENSHOT_PATH = "ScreenShot/";

    static ScreenshotHandler _instance = null;

    /// <summary>
    /// Static and shared by all exports; together with the name it forms each filename, so name
    /// 'Hall' at index 2 becomes 'HallLayer2'.
    /// </summary>
    public static int exportIndex = 0;

    /// <summary>
    /// For example, a 1920x1080 request renders and saves a 5760x3240 image.
    /// </summary>
    const int QUALITY_MULTIPLIER = 3; //represents how many times be magnify when capturing the image as it clears the background behind the sketch

    public List<string> multipleLayerPath
    {
        get { return _mulitpleLayerPath; }
    }

    List<string> _mulitpleLayerPath = new List<string>();

    public void ClearMulitpleLayerPath()
    {
        _mulitpleLayerPath.Clear();
        exportIndex = 0;
    }

    public enum ImageFormat
    {
        PNG,
        JPG        
    }

    public static void Export(Camera camera, string savePath, string filename, ImageFormat imageFormat)
    {
        // Uses the size from AspectRatioHandler, which ScreenShot then triples.
        Export(camera, savePath, filename, imageFormat, AspectRatioHandler.width, AspectRatioHandler.height);
    }

    public static void Export(Camera camera, string savePath, string filename, ImageFormat imageFormat, int width, int height)
    {
        CreateExportDirectory(filename);

        // The folder made by CreateExportDirectory sits under the scenes folder, so savePath must
        // be that folder with a trailing '/' for the write to land in it.
        savePath = savePath + EXPORT_PATH;    
        savePath = savePath + filename + "/";
        filename = string.Format("{0}Layer{1}", filename, exportIndex);
        string imageFileWithExtension = savePath + filename + ImageFileFormat(imageFormat);

        ScreenShot(camera, imageFileWithExtension, filename, imageFormat, width, height);
        instance._mulitpleLayerPath.Add(imageFileWithExtension);
        exportIndex++;
    }

    /// <summary>
    /// Captures the camera.
    /// </summary>
    /// <param name="camera">Chosen Camera.</param>
    /// <param name="savePath">Path to Save.</param>
    /// <param name="filename">Screenshot name.</param>
    /// <param name="imageFormat">Screenshot format.</param>
    public static void Capture(Camera camera, string savePath, string filename, ImageFormat imageFormat, int width, int height)
    {
        CreateScreenshotDirectory();

        bool is2DPreview = MainSystem.shared.is2DPreview;
        filename = string.Format("{0}{1}", filename, is2DPreview ? "2D" : "3D");
        // As with Export, savePath is expected to be the scenes folder ending in '/', where
        // CreateScreenshotDirectory made ScreenShot/.
        string imageFileWithExtension = savePath + SCREENSHOT_PATH + filename + ImageFileFormat(imageFormat);

        ScreenShot(camera, imageFileWithExtension, filename, imageFormat, width, height);

        var cameraController = CameraController.self;

        // The path is sent only in a WebGL build whose portal handler exists and reports an active
        // portal.
        bool isPortal = Application.platform == RuntimePlatform.WebGLPlayer;
        if (isPortal && cameraController.portalHandler != null && cameraController.portalHandler.IsPortal)
            cameraController.portalHandler.SendExportImageToServer(imageFileWithExtension);
    }

    private static void ScreenShot(Camera _camera, string imageFileWithExtension, string screenshotName, ImageFormat imageFormat, int width, int height)
    {
        width *= QUALITY_MULTIPLIER;
        height *= QUALITY_MULTIPLIER;

        RenderTexture renderTexture = new RenderTexture(width, height, 1);
        // The camera draws into the texture instead of the screen; the target and the active
        // render texture are reset afterwards so the camera renders normally again.
        _camera.targetTexture = renderTexture;

        Texture2D texture2D = new Texture2D(width, height, TextureFormat.RGBA32, false);
        _camera.Render();

        RenderTexture.active = renderTexture;
        // ReadPixels copies from RenderTexture.active, so it must point at the render texture
        // right before this read.
        texture2D.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        _camera.targetTexture = null;
        RenderTexture.active = null;
        DestroyImmediate(renderTexture);      

        byte[] encodedTextured = EncodeFormat(texture2D, imageFormat);              
        // The texture is only needed until its bytes are encoded, so it is destroyed before the
        // file is written.
        Destroy(texture2D);
        System.IO.File.WriteAllBytes(imageFileWithExtension, encodedTextured);
    }

    public static void Capture(Camera camera, string savePath, string filename, ImageFormat imageFormat)
    {
        Capture(camera, savePath, filename, imageFormat, AspectRatioHandler.width, AspectRatioHandler.height);
    }

    public static void MultipleCapture(List<Camera> cameras , Camera maincamera ,string savePath, string filename, ImageFormat imageFormat, int width, int height , System.Action OnCaptureFinished)
    {
        instance.StartCoroutine(instance.MultipleCaptureDelay(cameras ,maincamera, savePath, filename, imageFormat, width, height, OnCaptureFinished));
    }

    IEnumerator MultipleCaptureDelay(List<Camera> cameras, Camera maincamera, string savePath, string screenshotName, ImageFormat imageFormat, int width, int height, System.Action OnCaptureFinished)
    {
        // Waiting for the end of the frame lets that frame's rendering finish before the capture.
        yield return new WaitForEndOfFrame();
        Capture(maincamera, savePath, screenshotName, imageFormat, width, height);
        if (OnCaptureFinished != null)
            OnCaptureFinished();
    }

    private static string ImageFileFormat(ImageFormat imageFormat)
    {
        // An enum value other than PNG or JPG gets an empty extension.
        string extensionFormat = string.Empty;

        switch (imageFormat)
        {
            case ImageFormat.PNG:
                extensionFormat = ".png";
                break;
            case ImageFormat.JPG:
                extensionFormat = ".jpg";
                break;
        }

        return extensionFormat;
    }

    private static byte[] EncodeFormat(Texture2D texture2D, ImageFormat imageFormat)
    {
        // Any other enum value returns null.
        byte[] bytesFormat = null;

        switch (imageFormat)
        {
            case ImageFormat.PNG:
                bytesFormat = texture2D.EncodeToPNG();
                break;
            case ImageFormat.JPG:
                bytesFormat = texture2D.EncodeToJPG();
                break;
        }

        return bytesFormat;
    }

    public static void CreateExportDirectory(string fileName)
    {
        var folderPath = string.Format(CameraController.GetScenesFolder() + "/");
        folderPath += EXPORT_PATH;
        var uniqueItemFolder = folderPath + fileName;

        // Export/ and the per-name folder are each created only when missing, so repeated calls
        // are harmless.
        if (!System.IO.Directory.Exists(folderPath))
        {
            System.IO.Directory.CreateDirectory(folderPath);
        }

        if (!System.IO.Directory.Exists(uniqueItemFolder))
        {
            System.IO.Directory.CreateDirectory(uniqueItemFolder);
        }
    }

    private static void CreateScreenshotDirectory()
    {
        var path = string.Format(CameraController.GetScenesFolder() + "/");
        var savePath = path + SCREENSHOT_PATH;

        bool isScreenshotFolder = System.IO.Directory.Exists(savePath);

        if (isScreenshotFolder)
            return;

        System.IO.Directory.CreateDirectory(savePath);
    }
}
