/*
 * Loads the car and level tables from Resources text files and holds the shared drag state for the
 * merge grid. Parsing runs in Awake, before any Start, so ItemUI and Slot can look cars up by ID
 * from their first frame. While a car is picked, Update keeps the floating pickItem under the
 * mouse. PickUpItem records the source slot and car, DropDownItem clears them, and Slot.OnDrop
 * reads both in between.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SlotManager : MonoBehaviour
{
    private List<CarItem> carItemList;
    private List<LevelData> levelDataList;

    private static SlotManager _instance;

    public static SlotManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetComponent<SlotManager>();
            }

            return _instance;
        }
    }
    //拿起的物体
    public ItemUI pickItem;
    //选中的物体
    public ItemUI PickItemUI { get; private set; }
    //选中的槽
    public Slot pickSlot { get; private set; }


    //画布的RectTransform
    public RectTransform canvaRecttrans;
    public Camera UICamera;

    //是否拿起物体
    private bool isPickedItem = false;
    public bool IsPickedItem { get => isPickedItem; set => isPickedItem = value; }


    private void Awake()
    {
        ParseItemTxt();
        ParseLevelDataTxt();
    }
    private void Update()
    {
        if (isPickedItem)
        {
            //跟随鼠标移动
            Vector2 pos;
            // Converts the mouse's screen position into the canvas's local space through UICamera,
            // on every frame while a car is picked.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvaRecttrans, Input.mousePosition, UICamera, out pos);
            pickItem.SetLocalPosition(pos);
        }
    }

    /// <summary>
    /// 拿起puckItem对象
    /// </summary>
    public void PickUpItem(ItemUI itemUI, Slot slot)
    {
        pickSlot = slot;
        PickItemUI = itemUI;
        pickItem.SetItem(itemUI);
        isPickedItem = true;
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvaRecttrans, Input.mousePosition, UICamera, out pos);
        // Positioning the copy here too keeps it from showing at its old place for the frame
        // before Update runs.
        pickItem.SetLocalPosition(pos);
        pickItem.Show();
    }
    public void PickUpItem()
    {
        // Sets only the flag; pickSlot and PickItemUI keep whatever they last held.
        isPickedItem = true;
    }

    /// <summary>
    ///放下puckItem对象
    /// </summary>
    public void DropDownItem()
    {
        isPickedItem = false;
        pickItem.Hide();
        pickSlot = null;
        PickItemUI = null;
    }
    public CarItem GetCarItemById(int id)
    {
        // IDs are 1-based positions: ID 1 returns the first data row, whatever ID that row itself
        // contains.
        return carItemList[id - 1];
    }
    public LevelData GetLevelDataById(int levelid)
    {
        // Uses the same 1-based positional lookup as GetCarItemById.
        return levelDataList[levelid - 1];
    }

    private void ParseItemTxt()
    {
        carItemList = new List<CarItem>();

        string[] itemStr = Resources.Load<TextAsset>("che").text.Split('\n');
        List<string> tempstr = new List<string>();
        for (int i = 0; i < itemStr.Length; i++)
        {
            // The first line is a header and is skipped.
            if (i != 0)
            {
                tempstr.Add(itemStr[i]);
            }
        }
        string[] tempArray = tempstr.ToArray();
        CarItem item = null;
        for (int i = 0; i < tempArray.Length; i++)
        {
            tempArray[i] = tempArray[i].Trim();
            // Trimming, turning tabs into spaces and dropping empty entries makes any run of tabs
            // or spaces act as one separator; for example, 'a', two tabs, 'b', a space and 'c'
            // gives [a, b, c].
            tempArray[i] = tempArray[i].Replace("\t", " ");
            string[] valuestr = tempArray[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // The constructor arguments come from fixed zero-based column positions, not in column
            // order.
            item = new CarItem(int.Parse(valuestr[0]), valuestr[1], float.Parse(valuestr[28]), float.Parse(valuestr[26]), float.Parse(valuestr[19]), float.Parse(valuestr[20]), valuestr[36], "", decimal.Parse(valuestr[15]), int.Parse(valuestr[36]), valuestr[35], int.Parse(valuestr[24]), int.Parse(valuestr[17]), valuestr[9], int.Parse(valuestr[21]), int.Parse(valuestr[22]));
            carItemList.Add(item);
        }

    }
    private void ParseLevelDataTxt()
    {
        levelDataList = new List<LevelData>();

        string[] levelStr = Resources.Load<TextAsset>("LevelData").text.Split('\n');
        List<string> tempstr = new List<string>();
        for (int i = 0; i < levelStr.Length; i++)
        {
            if (i != 0)
            {
                tempstr.Add(levelStr[i]);
            }
        }

        string[] tempArray = tempstr.ToArray();
        LevelData data = null;
        for (int i = 0; i < tempArray.Length; i++)
        {
            tempArray[i] = tempArray[i].Trim();
            tempArray[i] = tempArray[i].Replace("\t", " ");
            string[] valuestr = tempArray[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // Each level row supplies its values from its first five columns, in order.
            data = new LevelData(int.Parse(valuestr[0]), int.Parse(valuestr[1]), int.Parse(valuestr[2]), decimal.Parse(valuestr[3]), int.Parse(valuestr[4]));
            levelDataList.Add(data);
        }
    }
}
