/*
 * Extension methods that jump a ScrollRect to one edge by setting normalizedPosition, where (0, 0)
 * is bottom-left and (1, 1) is top-right. Each call sets both axes, so ScrollToTop also moves to
 * the left and ScrollToRight also moves to the bottom.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
    public static void ScrollToTop(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(0, 1);
    }
    public static void ScrollToBottom(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(0, 0);
    }
    public static void ScrollToLeft(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(0, 0);
    }
    public static void ScrollToRight(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(1, 0);
    }
}
