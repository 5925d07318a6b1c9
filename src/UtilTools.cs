/*
 * Small static helpers for parsing, time text and object layers.
 */
using UnityEngine;

public static class UtilTools
{
    //解析long, 失败为0
    public static long LongParse(string text)
    {
        long value;
        long.TryParse(text, out value);
        return value;
    }

    //秒数 -> "分:秒"
    public static string TimeFormatWithoutHour(int seconds)
    {
        // Minutes are not capped at 60: 3725 seconds gives 62 and 5, so "62:05".
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

    /// <summary>
    /// Returns a string equal to text; a null text gives an empty string, since a StringBuilder
    /// built from null starts empty.
    /// </summary>
    public static string StringBuilder(string text)
    {
        return new System.Text.StringBuilder(text).ToString();
    }

    //设置整个层级的layer
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            SetLayer(go.transform.GetChild(i).gameObject, layer);
        }
    }
}
