/*
 * On each E key press, saves a PNG under the first unused screenshotN.png name, supersampled 3x
 * when the screen is 414 pixels wide and 2x otherwise.
 */
using UnityEngine;

public class TakeScreenShot : MonoBehaviour {
	int screenshotCount;

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown("e"))
		{
			string filename;
			do
			{
				screenshotCount++;
				filename = "screenshot" + screenshotCount + ".png";
			}
			while (System.IO.File.Exists(filename));
			if (Screen.width == 414) {
				Application.CaptureScreenshot(filename,3);
			} else {
				Application.CaptureScreenshot(filename,2);
			}
		}
	}
}
