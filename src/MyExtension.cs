/*
 * Helpers for display and scene code: shortening money values and distances into short strings,
 * fetching or adding a component on a GameObject, and drawing distinct random items from a list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MyExtension
{
    static readonly string[] units = { "", "k", "m", "b", "t" };

    /// <summary>
    /// Shortens large numbers with k/m/b/t and that many decimals, e.g. 12345 gives "12.35k";
    /// below 1000 the whole part is shown.
    /// </summary>
    public static string FormatNum(this decimal num, int digits = 2)
    {
        int unit = 0;
        // The loop stops at "t", so 5e15 divides four times to 5000 and shows "5000.00t".
        while (num >= 1000 && unit < units.Length - 1)
        {
            num /= 1000;
            unit++;
        }
        if (unit == 0)
        {
            return decimal.Floor(num).ToString();
        }
        return num.ToString("f" + digits) + units[unit];
    }

    //距离: 米或千米
    public static string DistanceToString(this float distance)
    {
        if (distance < 1000)
        {
            // f0 rounds, so 999.6 shows "1000m" while 1000 itself shows "1.00km".
            return distance.ToString("f0") + "m";
        }
        return (distance / 1000).ToString("f2") + "km";
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    //随机取count个不重复的元素
    public static List<T> GetRandomList<T>(List<T> list, int count)
    {
        List<T> pool = new List<T>(list);
        List<T> result = new List<T>();
        // The caller's list is copied and left untouched; asking for more than it holds returns
        // every item in random order.
        while (result.Count < count && pool.Count > 0)
        {
            int index = Random.Range(0, pool.Count);
            result.Add(pool[index]);
            pool.RemoveAt(index);
        }
        return result;
    }
}
