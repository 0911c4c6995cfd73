/*
 * Saves a PNG of the main camera's view at a fixed resolution. TakeShot only sets a flag; the next
 * Update clears it and renders once, so several calls in one frame produce one file.
 */
using UnityEngine;
using System.IO;

public class ScreenshotManager : MonoBehaviour
{
    #region privatevar

    private bool takeHiResShot;

    [SerializeField] private int resWidth = 1080;
    [SerializeField] private int resHeight = 720;
    #endregion
    // Start is called before the first frame update
    void Start()
    {
     
    }

    public static string ScreenshotName(int width, int height)
     {
         return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png", 
                              Application.dataPath, 
                              width, height, 
                              System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
     }

    public void TakeShot(){
        takeHiResShot = true;
    }
 
     void ProcessScreenshot()
     {
         // The camera renders into an offscreen texture with a 24-bit depth buffer. ReadPixels
         // copies from RenderTexture.active, so that is set first, and both targets go back to
         // null afterwards so the camera draws to the screen again.
         RenderTexture renderTexture = new RenderTexture(resWidth, resHeight, 24);
         Camera.main.targetTexture = renderTexture;
         Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
         Camera.main.Render();
         RenderTexture.active = renderTexture;
         screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
         Camera.main.targetTexture = null;
         RenderTexture.active = null;
         Destroy(renderTexture);
         byte[] bytes = screenShot.EncodeToPNG();
         Destroy(screenShot);
         string filename = ScreenshotName(resWidth, resHeight);
         // The screenshots folder under Application.dataPath must already exist, since
         // WriteAllBytes does not create folders; names take the form screen_1080x720_ followed by
         // a timestamp to the second.
         System.IO.File.WriteAllBytes(filename, bytes);
         
         Debug.Log(string.Format("Took screenshot to: {0}", filename));
     }

     void Update()
     {
         if (takeHiResShot )
         {
             takeHiResShot = false;
             ProcessScreenshot();
         }
     }

}
