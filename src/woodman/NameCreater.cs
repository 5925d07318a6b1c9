using System.Collections.Generic;
using UnityEngine;

namespace woodman
{
    /// <summary>
    /// Names on the runner's result list: the human's saved name and distinct random AI names.
    /// </summary>
    public static class NameCreater
    {
        static string[] pool = { "小明", "阿强", "大壮", "小红", "小雨", "阿杰", "小鱼", "老王", "豆豆", "阿花" };

        public static string GetPlayerName()
        {
            return Saver.GetString("player_name", "我");
        }

        /// <summary>
        /// count distinct names (count must not exceed the pool); n is not used.
        /// </summary>
        public static List<string> GetName(int count, int n)
        {
            List<string> list = new List<string>();
            while (list.Count < count)
            {
                string name = pool[Random.Range(0, pool.Length)];
                if (!list.Contains(name))
                {
                    list.Add(name);
                }
            }
            return list;
        }
    }
}
