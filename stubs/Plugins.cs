// Stand-ins for three Unity plugins: iTween (no renderer, so nothing animates), PlayerPrefsX (int
// arrays kept over PlayerPrefs) and PushNotificator (no push service: a tag is printed).
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public static class iTween
{
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void PunchScale(GameObject target, Hashtable args) { }
}

public static class PlayerPrefsX
{
    public static int[] GetIntArray(string key)
    {
        string stored = PlayerPrefs.GetString(key);
        return stored.Length == 0 ? new int[0] : stored.Split(',').Select(int.Parse).ToArray();
    }

    public static void SetIntArray(string key, int[] intArray) => PlayerPrefs.SetString(key, string.Join(",", intArray));
}

public static class PushNotificator
{
    public static void setPushTag(string key, string value) => Console.WriteLine("Push tag " + key + "=" + value);
}
