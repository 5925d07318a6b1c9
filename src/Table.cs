/*
 * Rows load lazily on the first use of values or Find; both fill the list and the id dictionary in
 * one pass, so either one can be used first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A data table: the rows of Resources/&lt;T&gt;.json (a JSON array), found by their id.
/// The id is the member named id or UID, else the first int member.
/// </summary>
public static class Table<T> where T : class
{
    private static List<T> _values;
    private static Dictionary<int, T> rows;

    public static List<T> values
    {
        get
        {
            if (_values == null)
            {
                Load();
            }
            return _values;
        }
    }

    public static T Find(int id)
    {
        if (rows == null)
        {
            Load();
        }
        T row;
        // An unknown id leaves row null, so Find returns null rather than throwing.
        rows.TryGetValue(id, out row);
        return row;
    }

    static void Load()
    {
        // The file is found by the bare type name, so the class gridgroupData reads
        // Resources/gridgroupData.
        _values = JsonConvert.DeserializeObject<List<T>>(Resources.Load<TextAsset>(typeof(T).Name).text);
        rows = new Dictionary<int, T>();
        MemberInfo idMember = null;
        // A member named id or UID wins as soon as it is met; otherwise the first int member in
        // GetMembers order is kept.
        foreach (MemberInfo m in typeof(T).GetMembers(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = m is PropertyInfo ? ((PropertyInfo)m).PropertyType : m is FieldInfo ? ((FieldInfo)m).FieldType : null;
            if (type != typeof(int))
            {
                continue;
            }
            if (m.Name == "id" || m.Name == "UID")
            {
                idMember = m;
                break;
            }
            if (idMember == null)
            {
                idMember = m;
            }
        }
        foreach (T row in _values)
        {
            object id = idMember is PropertyInfo ? ((PropertyInfo)idMember).GetValue(row) : ((FieldInfo)idMember).GetValue(row);
            // With duplicate ids the later row wins in Find, though both stay in values.
            rows[(int)id] = row;
        }
    }
}
