using System.Collections.Generic;

/// <summary>
/// A piece of road (Resources/gridgroupData.json): its grids as [resId, dir, width, length] rows.
/// InitGrids turns them into m_grids, each with its road prefab data (gridresData).
/// </summary>
public class gridgroupData
{
    public int UID { get; set; }
    public int[][] grids { get; set; }
    public List<gridData> m_grids = new List<gridData>();

    public void InitGrids()
    {
        m_grids.Clear();
        for (int i = 0; i < grids.Length; i++)
        {
            int[] g = grids[i];
            m_grids.Add(new gridData { id = UID * 100 + i + 1, UID = i + 1, resId = g[0], dir = g[1], width = g[2], length = g[3], m_gridresData = Table<gridresData>.Find(g[0]) });
        }
    }
}

/// <summary>
/// One grid of a group: dir 0 runs along +x, 1 along -z; width across, length along.
/// </summary>
public class gridData
{
    public int id;
    public int UID;
    public int resId;
    public int dir;
    public int width;
    public int length;
    public gridresData m_gridresData;
}

/// <summary>
/// A road prefab (Resources/gridresData.json): its name in MapCreater.objs and its own size.
/// </summary>
public class gridresData
{
    public int id { get; set; }
    public string name { get; set; }
    public int length { get; set; }
    public int width { get; set; }
}
