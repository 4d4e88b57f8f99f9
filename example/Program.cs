/*
 * The start: does the Unity player's part for the Levels scene, on the engine stand-in. It loads
 * the scene, builds its layout as the scene holds it, and reads a player's taps from standard
 * input, one a line:
 *   type <object> <text>                 types into that input field
 *   click <object> <method> [argument]   sends the method to that object, as a button's OnClick does
 * After each line it runs frames until the answers have arrived, then prints the screen: the open
 * pages and every text shown. It ends at the end of its input or when the player quits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's coin display, whose object name GetMyCoin is handed.
/// </summary>
public class CoinCounter : MonoBehaviour
{
    public Text coinsText;

    public void GetYourCoin(long coins)
    {
        coinsText.text = coins.ToString();
    }
}

public static class Levels
{
    /// <summary>
    /// More than the longest chain of answers the scene waits on.
    /// </summary>
    private const int FramesPerTap = 10;

    private static readonly List<GameObject> pages = new List<GameObject>();
    private static readonly List<KeyValuePair<GameObject, Func<string>>> texts = new List<KeyValuePair<GameObject, Func<string>>>();

    public static void Main()
    {
        Load();
        RunFrames();
        PrintScreen();
        string line;
        while (!Player.HasQuit && (line = Console.ReadLine()) != null)
        {
            Tap(line);
            RunFrames();
            PrintScreen();
        }
    }

    /// <summary>
    /// Loads the Levels scene and builds its layout; the behaviours wake on the first frame.
    /// </summary>
    public static Controller Load()
    {
        Player.LoadScene("Levels");
        pages.Clear();
        texts.Clear();
        new GameObject("Reporter").AddComponent<Reporter>();
        new GameObject("myBacktory").AddComponent<myBacktory>();
        GameObject controllerObject = new GameObject("Controller");
        Controller controller = controllerObject.AddComponent<Controller>();
        controllerObject.AddComponent<Share>().aparatUrls = new[] { "https://example.com/video/1", "https://example.com/video/2" };

        controller.loadingPage = AddPage("LoadingPage");
        controller.vasErrorPage = AddPage("ErrorPage");
        controller.vasErrorText = AddText("Text", controller.vasErrorPage);
        controller.vasDialogPage = AddPage("DialogPage");
        controller.vasDialogText = AddText("DialogText", controller.vasDialogPage);
        controller.vasGetOtpPage = AddPage("GetOtpPage");
        controller.regText1 = AddText("RegText1", controller.vasGetOtpPage);
        controller.regText2 = AddText("RegText2", controller.vasGetOtpPage);
        controller.phoneinput = AddInput("PhoneInput", controller.vasGetOtpPage);
        controller.vasConfirmPage = AddPage("ConfirmPage");
        controller.otpInput = AddInput("OtpInput", controller.vasConfirmPage);
        controller.updatePage = AddPage("UpdatePage");
        controller.updateMessageText = AddText("UpdateMessageText", controller.updatePage);

        controller.storePage = AddPage("StorePage");
        controller.storeItems = new GameObject[4];
        controller.itemIds = new int[controller.storeItems.Length];
        for (int i = 0; i < controller.storeItems.Length; i++)
        {
            controller.storeItems[i] = AddChild("StoreItem" + i, controller.storePage);
            controller.storeItems[i].SetActive(false);
            AddText("Text", controller.storeItems[i]);
        }

        controller.LB = AddPage("LeaderBoardPage");
        controller.myRankText = AddText("MyRankText", controller.LB);
        controller.namesTransform = AddChild("Names", controller.LB).transform;
        controller.scoresTransform = AddChild("Scores", controller.LB).transform;
        for (int i = 0; i < 8; i++)
        {
            AddText("Name" + i, controller.namesTransform.gameObject);
            AddText("Score" + i, controller.scoresTransform.gameObject);
        }

        GameObject spin = new GameObject("Spin");
        controller.spinItemTexts = new TextMesh[9];
        for (int i = 0; i < controller.spinItemTexts.Length; i++)
        {
            GameObject item = AddChild("SpinItem" + i, spin);
            TextMesh textMesh = item.AddComponent<TextMesh>();
            texts.Add(new KeyValuePair<GameObject, Func<string>>(item, () => textMesh.text));
            controller.spinItemTexts[i] = textMesh;
        }

        GameObject coins = new GameObject("Coins");
        coins.AddComponent<CoinCounter>().coinsText = AddText("CoinsText", coins);
        return controller;
    }

    public static void RunFrames()
    {
        for (int i = 0; i < FramesPerTap; i++)
        {
            Player.RunFrame();
        }
    }

    public static void Tap(string line)
    {
        string[] words = line.Split(' ', 3);
        GameObject target = words.Length == 3 ? GameObject.Find(words[1]) : null;
        if (words[0] == "type" && target)
        {
            target.GetComponent<InputField>().text = words[2];
        }
        else if (words[0] == "click" && target)
        {
            string[] call = words[2].Split(' ', 2);
            target.SendMessage(call[0], call.Length == 1 ? null : int.TryParse(call[1], out int number) ? number : call[1]);
        }
        else
        {
            Console.WriteLine("type <object> <text> | click <object> <method> [argument], on an object that is shown");
        }
    }

    public static void PrintScreen()
    {
        Console.WriteLine("---- screen ----");
        foreach (GameObject page in pages)
        {
            if (page.activeSelf)
            {
                Console.WriteLine("[" + page.name + "]");
            }
        }
        foreach (KeyValuePair<GameObject, Func<string>> shown in texts)
        {
            if (shown.Key.activeInHierarchy && !string.IsNullOrEmpty(shown.Value()))
            {
                Console.WriteLine(shown.Key.transform.parent.gameObject.name + "/" + shown.Key.name + ": " + shown.Value());
            }
        }
    }

    private static GameObject AddPage(string name)
    {
        GameObject page = new GameObject(name);
        page.SetActive(false);
        pages.Add(page);
        return page;
    }

    private static GameObject AddChild(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static Text AddText(string name, GameObject parent)
    {
        GameObject textObject = AddChild(name, parent);
        Text text = textObject.AddComponent<Text>();
        texts.Add(new KeyValuePair<GameObject, Func<string>>(textObject, () => text.text));
        return text;
    }

    private static InputField AddInput(string name, GameObject parent)
    {
        GameObject inputObject = AddChild(name, parent);
        InputField input = inputObject.AddComponent<InputField>();
        texts.Add(new KeyValuePair<GameObject, Func<string>>(inputObject, () => input.text));
        return input;
    }
}
