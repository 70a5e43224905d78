using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The row of page dots under a paged list: one dot per page, centred on this object, with the
/// current page's dot marked. The screens call Set_Info every frame, so the dots are only rebuilt
/// when the page count changes or the caller asks for it.
/// </summary>
public class PagePointController : MonoBehaviourEx
{
    /// <summary>
    /// Template dot, copied once per page; it stays hidden itself.
    /// </summary>
    public UISprite sprite_Point;

    /// <summary>
    /// Marker laid over the current page's dot.
    /// </summary>
    public UISprite sprite_Current;

    /// <summary>
    /// Distance between the centres of two dots.
    /// </summary>
    public float spacing = 20f;

    private List<UISprite> points = new List<UISprite>();
    private int pageCount = -1;

    /// <param name="maxPage">Number of pages.</param>
    /// <param name="page">Current page, from 0.</param>
    /// <param name="reset">Lays the dots out again even when the page count is unchanged.</param>
    /// <param name="hideSinglePage">Hides the row when there is at most one page.</param>
    public void Set_Info(int maxPage, int page, bool reset = false, bool hideSinglePage = true)
    {
        if (maxPage < 0)
        {
            maxPage = 0;
        }

        if (reset || maxPage != pageCount)
        {
            pageCount = maxPage;
            Layout();
        }

        bool show = maxPage > (hideSinglePage ? 1 : 0);
        for (int i = 0; i < points.Count; i++)
        {
            points[i].gameObject.SetActive(show && i < pageCount);
        }
        sprite_Current.gameObject.SetActive(show);
        if (!show)
        {
            return;
        }

        page = Mathf.Clamp(page, 0, maxPage - 1);
        sprite_Current.transform.localPosition = points[page].transform.localPosition;
    }

    private void Layout()
    {
        sprite_Point.gameObject.SetActive(false);

        while (points.Count < pageCount)
        {
            GameObject go = Instantiate(sprite_Point.gameObject) as GameObject;
            go.name = "Point_" + points.Count;
            go.transform.parent = sprite_Point.transform.parent;
            go.transform.localScale = sprite_Point.transform.localScale;
            go.transform.localRotation = Quaternion.identity;
            points.Add(go.GetComponent<UISprite>());
        }

        Vector3 basePosition = sprite_Point.transform.localPosition;
        for (int i = 0; i < pageCount; i++)
        {
            // Centred on the template's place: 3 dots at spacing 20 sit at -20, 0 and 20.
            points[i].transform.localPosition = basePosition + new Vector3((i - (pageCount - 1) * 0.5f) * spacing, 0f, 0f);
        }
    }
}
