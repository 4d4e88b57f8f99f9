/*
 * Stand-in for the push service (Pushe): this device's push id.
 */
using UnityEngine;

public class Pushe
{
    public static string GetPusheId()
    {
        return "pushe-" + SystemInfo.deviceUniqueIdentifier;
    }
}
