/*
 * Saves one PNG for each camera in cameraList. GetScreens turns all cameras off, sets the bike and
 * rider active from the two flags and starts the capture. The coroutine turns on one camera at a
 * time, waits for the end of the frame, reads the screen into a texture and writes it under
 * persistentDataPath, then turns that camera off. The first camera is switched back on at the end.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class makeScreenshots : MonoBehaviour
{

    public GameObject rider;
    public GameObject bike;
    public List<Camera> cameraList;
    public string ID;
    public bool bike_onscreen;
    public bool rider_onscreen;

    /// <summary>
    /// Counts images across calls, so file numbers keep rising. Three cameras give _1 to _3, and a
    /// second run gives _4 to _6.
    /// </summary>
    private int ImageNumber = 0;



    public void GetScreens(){
        
        for (int i = 0; i < cameraList.Count; i++)
        {
            cameraList[i].gameObject.SetActive(false);

        }
        if (bike_onscreen)
        {
            bike.SetActive(false);
        }else{
            bike.SetActive(true);
        }
        if (rider_onscreen)
        {
            rider.SetActive(false);
        }else{
             rider.SetActive(true);
        }

        StartCoroutine(TakeScreenshot());
    }





    IEnumerator TakeScreenshot()
    {
        for (int i = 0; i < cameraList.Count;i++)
        {
            cameraList[i].gameObject.SetActive(true);
            // ReadPixels needs the frame already rendered, so the capture waits for the end of
            // frame after the camera is switched on.
            yield return new WaitForEndOfFrame();
            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenShot.Apply();

            byte[] bytes = screenShot.EncodeToPNG();
            // The encoded bytes are already held, so the texture can be destroyed before the file
            // is written.
            Destroy(screenShot);
            int num = ImageNumber + 1;
            ImageNumber++;

            string fileName = Application.persistentDataPath + "/Screenshot_" + ID + "_" + num +".png";
            File.WriteAllBytes(fileName, bytes);

            cameraList[i].gameObject.SetActive(false);

        }
          cameraList[0].gameObject.SetActive(true);
    }


}
