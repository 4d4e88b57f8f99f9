/*
 * Shares either a new screenshot or a video link through the Android share chooser, with an
 * invitation link as the message text. ShareVideoLink stores which aparatUrls entry to send, turns
 * on video mode and asks Controller for the invitation link. ShareIt receives a link and, from
 * those two fields, either starts the screenshot coroutine or calls ShareVideo. Video mode is
 * cleared after every ShareIt, so screenshots are the default. In the editor no intent is sent,
 * though the screenshot is still saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Share : MonoBehaviour
{
    bool isProcessing;
    /// <summary>
    /// Set by ShareIt before the screenshot coroutine starts; the coroutine reads it as the shared
    /// text after its frame wait.
    /// </summary>
    private string url = "";

    public string[] aparatUrls;   //video url to share
    bool isSharingVideo = false;
    /// <summary>
    /// Index into aparatUrls used by the next video share; an id outside the array makes ShareIt
    /// throw IndexOutOfRangeException.
    /// </summary>
    int currentId = 0;

    public void ShareIt(string link)
    {        
        url = link;
        if (!isSharingVideo)
        {
            StartCoroutine(ShareScreenshot());
        }
        else
        {
            ShareVideo(aparatUrls[currentId], link);
        }
        // This runs on both branches, so one ShareVideoLink affects exactly one ShareIt.
        isSharingVideo = false;
    }

    public void ShareVideoLink(int id)
    {
        isSharingVideo = true;
        currentId = id;
        FindObjectOfType<Controller>().GetInvitationLinkAsync();
    }


    public IEnumerator ShareScreenshot()
    {
        isProcessing = true;
        // ReadPixels needs the finished frame, so the capture waits until the current frame has
        // been rendered.
        yield return new WaitForEndOfFrame();
        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenshot.Apply();
        var dataToSave = screenshot.EncodeToPNG();
        Destroy(screenshot);
        // The file is named by local time to the second, so two captures within one second write
        // the same file.
        string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        File.WriteAllBytes(destination, dataToSave);
        
                
        if (!Application.isEditor)
        {
            //create intent
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), url);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "بازی اسطوره");
            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            // createChooser wraps the intent so the system app picker opens with the given title,
            // started from Unity's current activity.
            AndroidJavaObject chosenOne = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "با کدوم برنامه؟");
            currentActivity.Call("startActivity", chosenOne);
        }
        isProcessing = false;
    }

    public void ShareVideo(string videoLink, string shareText)
    {
        if (!Application.isEditor)
        {
            //create intent
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

            // The video link and the share text travel together in one text extra, separated by a
            // newline; no file is attached.
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), videoLink + "\n" + shareText);
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject chosenOne = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "با کدوم برنامه؟");
            currentActivity.Call("startActivity", chosenOne);
        }
    }
}
