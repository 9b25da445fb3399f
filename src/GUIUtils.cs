/*
 * Splits a rectangle into an xCount by yCount grid of equal cells, listed row by row from the
 * lowest y. For example, 100×50 with 2 and 2 gives four 50×25 cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIUtils
{
    /// <summary>
    /// Separa el rectángulo padre en los sub-rectángulos especificados en las variables "xCount" y "yCount"
    /// </summary>
    public static Rect[] Separate(Rect mainRect, int xCount, int yCount)
    {
        // A zero count gives an infinite size, but then the loops add nothing, so the array is
        // empty.
        float width = mainRect.width / xCount;
        float height = mainRect.height / yCount;
        List<Rect> rectsList = new List<Rect>();
        for (int y = 0; y < yCount; y++)
        {
            for (int x = 0; x < xCount; x++)
            {
                Rect rect = new Rect(mainRect.x + (width * x), mainRect.y + (height * y), width, height);
                rectsList.Add(rect);
            }
        }

        return rectsList.ToArray();
    }

}
