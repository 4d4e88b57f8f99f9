/*
 * Stand-in for the game's backend sign-in (myBacktory): signs in as the stored mycell number and
 * prints it.
 */
using System;
using UnityEngine;

public class myBacktory : MonoBehaviour
{
    public string signedInAs;

    public void Authenticate()
    {
        signedInAs = PlayerPrefs.GetString("mycell");
        Console.WriteLine("[backend] signed in as " + signedInAs);
    }
}
