/*
 * Recycles a fixed grid of cloned item objects under an NGUI scroll view, so a long list needs
 * only enough objects to fill the view plus spare lines or columns. Awake finds the parent panel,
 * the scroll view and the first child, which serves as the template. Initialize must then be
 * called to build items[line,row], fire OnInitializeEnd and lay everything out. Whenever the panel
 * moves, Update calls UpdatePosition, which derives the root cell from the panel's displacement
 * and wraps virtual cells onto the grid with modulo. OnItemUpdate is asked whether each data index
 * exists; a false result hides objects.
 */
using UnityEngine;

/// <summary>
/// Should return true when data exists for itemIndex and the object should show. The position
/// passed is the local position the object is about to get.
/// </summary>
public delegate bool DragItemUpdateProc(int itemIndex, int lineIndex, int itemIndexInLine, Vector3 position);
public delegate void DragItemControllerInitEnd(GameObject[,] items);
public delegate void DragRootChangeProc(int rootIndex, int rootLine, int rootItem);

public class UIScrollController : MonoBehaviourEx
{
    #region --internal variable--

    private UIPanel panel;
    private UIScrollView scrollView;
    private GameObject item;

    /// <summary>
    /// The baseline values here and below are captured in Initialize; all later offset math
    /// measures from them.
    /// </summary>
    private Vector2 defaultOffset;
    private Vector3 lastPosition;
    private Vector3 defaultPosition;
    private Vector3 itemDefaultPosition;

    #endregion

    #region --export variable--

    public enum EArrangement
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public DragItemControllerInitEnd OnInitializeEnd;
    public DragItemUpdateProc OnItemUpdate;
    public DragRootChangeProc OnRootChange;

    /// <summary>
    /// Root cell in unwrapped virtual grid coordinates; it can exceed the array size, which is why
    /// lookups use modulo.
    /// </summary>
    private int rootLineIndex;
    private int rootItemIndex;
    private GameObject[,] items;

    /// <summary>
    /// For example, with 3 lines a root line of 4 maps to items[1, ...].
    /// </summary>
    public GameObject RootItem { get { return items != null ? items[rootLineIndex % items.GetLength(0), rootItemIndex % items.GetLength(1)] : null; } }
    public int RootIndex { get { return items != null ? rootLineIndex * items.GetLength(1) + rootItemIndex : -1; } }

    public int RootLineIndex { get { return rootLineIndex; } }
    public int RootItemIndex { get { return rootItemIndex; } }

    /// <summary>
    /// Cell spacing. These must be nonzero because UpdatePosition divides by them.
    /// </summary>
    public float ItemWidth = 200.0f;
    public float ItemHeight = 200.0f;

    #endregion

    void Awake()
    {
        panel = NGUITools.FindInParents<UIPanel>(gameObject);
        scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        // The first child is the template and also becomes items[0,0].
        item = transform.GetChild(0) != null ? transform.GetChild(0).gameObject : null;
    }

    /// <summary>
    /// Silently does nothing if the panel, scroll view or template was not found.
    /// </summary>
    public void Initialize()
    {
        if (panel == null)
        {
            return;
        }
        if (scrollView == null)
        {
            return;
        }
        if (item == null)
        {
            return;
        }

        defaultOffset = panel.clipOffset;
        defaultPosition = panel.transform.localPosition;
        lastPosition = panel.transform.localPosition;

        Vector2 size = panel.GetViewSize();

        // Counts whole cells that fit, and Max guards against division by zero. For example, a
        // 650x400 view with 200-unit cells gives 3 items per line and 2 lines.
        int rowCount = Mathf.FloorToInt(size.x / Mathf.Max(Mathf.Abs(ItemWidth), 1.0f));
        int lineCount = Mathf.FloorToInt(size.y / Mathf.Max(Mathf.Abs(ItemHeight), 1.0f));

        switch (scrollView.movement)
        {
            case UIScrollView.Movement.Horizontal:
                {
                    // Two spare columns along the scroll axis let objects wrap in before they
                    // become visible.
                    rowCount += 2;

                    // Centres the lines on y 0. For example, 2 lines start at 100 (giving 100 and
                    // -100), and 3 lines start at 200 (giving 200, 0 and -200).
                    if (lineCount % 2 == 0)
                    {
                        itemDefaultPosition = new Vector3(item.transform.localPosition.x, ((lineCount * 0.5f - 0.5f) * ItemHeight), item.transform.localPosition.z);
                    }
                    else
                    {
                        itemDefaultPosition = new Vector3(item.transform.localPosition.x, Mathf.FloorToInt(lineCount * 0.5f) * ItemHeight, item.transform.localPosition.z);
                    }
                }
                break;
            case UIScrollView.Movement.Vertical:
                {
                    lineCount += 2;

                    if (rowCount % 2 == 0)
                    {
                        // The same centring applies horizontally from the left; for example, 3
                        // items per line start at -200.
                        itemDefaultPosition = new Vector3(((rowCount * 0.5f - 0.5f) * -ItemWidth), item.transform.localPosition.y, item.transform.localPosition.z);
                    }
                    else
                    {
                        itemDefaultPosition = new Vector3(Mathf.FloorToInt(rowCount * 0.5f) * -ItemWidth, item.transform.localPosition.y, item.transform.localPosition.z);
                    }
                }
                break;
            default:
                {
                    // When scrolling on both axes, spares are added on both axes and the
                    // template's own position is kept.
                    rowCount += 2;
                    lineCount += 2;

                    itemDefaultPosition = item.transform.localPosition;
                }
                break;
        }

        items = new GameObject[lineCount, rowCount];

        int index = 0;
        string duplicateName = item.name;

        for (int l = 0; l < lineCount; l++)
        {
            for (int r = 0; r < rowCount; r++)
            {
                GameObject newItem;
                // The template itself fills the first cell, so no unused hidden copy remains.
                if (l == 0 && r == 0)
                {
                    newItem = item;
                }
                else
                {
                    newItem = (GameObject)Instantiate(item);
                }

                // Names get a running suffix in line-major order, starting at 0.
                newItem.name = duplicateName + (index++).ToString();

                newItem.transform.parent = item.transform.parent;
                newItem.transform.localScale = item.transform.localScale;

                items[l, r] = newItem;
            }
        }

        if (OnInitializeEnd != null)
        {
            OnInitializeEnd(items);
        }

        UpdatePosition(true);
    }

    void Update()
    {
        if (panel == null)
        {
            return;
        }
        if (items == null)
        {
            return;
        }
        // Relays out only after the panel has actually moved.
        if (panel.transform.localPosition == lastPosition)
        {
            return;
        }

        UpdatePosition();
    }

    public void Refresh()
    {
        UpdatePosition(true);
    }

    /// <summary>
    /// Scroll position in fractional cell units. For example, a delta x of -500 with width 200
    /// gives (-500 - 100) / -200 = 3.
    /// </summary>
    public Vector3 dataIndex
    {
        get
        {
            Vector3 delta = panel.transform.localPosition - defaultPosition;

            return new Vector3((delta.x - 0.5f * ItemWidth) / -ItemWidth, delta.y / ItemHeight, 0.0f);
        }
    }


    public void UpdateTo(int line = 0, int item = 0)
    {
        if (scrollView != null)
        {
            scrollView.SetDragAmount(0.0f, 0.0f, false);
        }

        panel.clipOffset = defaultOffset + new Vector2(ItemWidth * item, -ItemHeight * line);
        panel.transform.localPosition = defaultPosition + new Vector3(-ItemWidth * item, ItemHeight * line);

        UpdatePosition(true);
    }

    void UpdatePosition(bool init = false)
    {
        if (panel == null)
        {
            return;
        }

        if (items == null)
        {
            return;
        }

        lastPosition = panel.transform.localPosition;

        // Rounds the panel displacement to the nearest cell with a half-cell bias, clamped at 0.
        // For example, moving up 250 with height 200 gives floor(350 / 200) = 1.
        int r = Mathf.Max(Mathf.FloorToInt((defaultPosition.x - lastPosition.x + (ItemWidth * 0.5f)) / ItemWidth), 0);
        int l = Mathf.Max(Mathf.FloorToInt((lastPosition.y - defaultPosition.y + (ItemHeight * 0.5f)) / ItemHeight), 0);

        int offsetX = 0;
        int offsetY = 0;

        // On a full layout, filling starts one cell before the root so the preceding line or
        // column is also ready.
        if (init == true)
        {
            offsetX = r > 0 ? -1 : 0;
            offsetY = l > 0 ? -1 : 0;
        }

        // Outside a full layout the offsets are zero, so this returns when the root cell has not
        // changed.
        if (init == false && rootLineIndex == (l + offsetY) && rootItemIndex == (r + offsetX))
        {
            return;
        }

        rootLineIndex = l;
        rootItemIndex = r;

        int lineCount = items.GetLength(0);
        int rowCount = items.GetLength(1);

        // Incremental passes also start one cell before the root, along each scroll axis.
        int verticalOffset = (init == false && scrollView.movement != UIScrollView.Movement.Horizontal) ? -1 : 0;
        int horizonalOffset = (init == false && scrollView.movement != UIScrollView.Movement.Vertical) ? -1 : 0;

        bool visible = true;

        for (int line = Mathf.Max(rootLineIndex + offsetY + verticalOffset, 0); line < rootLineIndex + offsetY + lineCount + verticalOffset; line++)
        {
            for (int row = Mathf.Max(rootItemIndex + offsetX + horizonalOffset, 0); row < rootItemIndex + offsetX + rowCount + horizonalOffset; row++)
            {
                // itemIndex is the data index; itemLine and itemRow wrap it onto the physical
                // array.
                int itemIndex = line * rowCount + row;

                int itemLine = line % lineCount;
                int itemRow = row % rowCount;

                Vector3 itemPosition = itemDefaultPosition + new Vector3(ItemWidth * row, -(ItemHeight * line), 0);

                // Objects already at their target are skipped, so only wrapped objects trigger
                // OnItemUpdate.
                if (init == false && items[itemLine, itemRow].transform.localPosition == itemPosition)
                {
                    continue;
                }

                // Once any cell is refused, visible stays false and every later cell in this pass
                // takes the fallback branch.
                visible = (visible == true && OnItemUpdate != null && OnItemUpdate(itemIndex, itemLine, itemRow, itemPosition) == true);

                if (visible == true)
                {
                    items[itemLine, itemRow].SetActive(true);
                }
                else
                {
                    int itemOffsetY = (scrollView.movement != UIScrollView.Movement.Horizontal) ? line - lineCount : line;
                    int itemOffsetX = (scrollView.movement != UIScrollView.Movement.Vertical) ? row - rowCount : row;

                    int itemVirtualIndex = itemOffsetY * rowCount + itemOffsetX;
                    int itemVirtualLine = itemOffsetY % lineCount;
                    int itemVirtualRow = itemOffsetX % rowCount;

                    bool inRange = itemOffsetY >= 0 && itemOffsetX >= 0;
                    if (inRange)
                    {
                        itemPosition = itemDefaultPosition + new Vector3(ItemWidth * itemOffsetX, -(ItemHeight * itemOffsetY), 0);
                    }

                    items[itemLine, itemRow].SetActive(inRange && OnItemUpdate != null && OnItemUpdate(itemVirtualIndex, itemVirtualLine, itemVirtualRow, itemPosition) == true);
                }

                // The position is applied whether the object ended up shown or hidden.
                items[itemLine, itemRow].transform.localPosition = itemPosition;
            }
        }

        if (OnRootChange != null)
        {
            OnRootChange(rootLineIndex * rowCount + rootItemIndex, rootLineIndex, rootItemIndex);
        }
    }
}
