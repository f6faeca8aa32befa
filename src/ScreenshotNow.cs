using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenshotNow : MonoBehaviour {

    public RectTransform rectT;
    int width;
    int height;
    

    // Use this for initialization
    void Start () {
       
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Waits for the end of the frame so that ReadPixels reads the finished frame.
    /// </summary>
    public IEnumerator takeScreenShot()
    {
        yield return new WaitForEndOfFrame();

        width = System.Convert.ToInt32(rectT.rect.width);  // 50 widht
        height = System.Convert.ToInt32(rectT.rect.height);// 50 height

        // heere for cords unity and texture are sliglty different
        // need to use reference image get perfect lines

        Vector2 temp = rectT.transform.position; // coords
        // The rect is treated as centred on its transform position in screen pixels.
        float startX = temp.x - (rectT.rect.width/2);
        float startY = temp.y - (rectT.rect.height/2);
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(startX, startY, width, height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);
        System.IO.File.WriteAllBytes(Application.dataPath + "/ScreenShot.png", bytes);
    }
    public void Capture()
    {
        StartCoroutine(takeScreenShot());
    }
}
