/*
 * Shared constants for the slot: icon name strings, a one-value cash enum and LineMaker, twenty
 * lines of five cells each.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Constant : MonoBehaviour
{
    public enum TYPE_CASH 
    {
        THREE_SILVER = 0
    }
    public const string GEM_RED = "gem_red";
    public const string GEM_GREEN = "gem_green";
    public const string GEM_LIGHT_BLUE = "gem_light_blue";
    public const string GEM_WHITE = "gem_white";
    public const string GEM_VIOLET = "gem_violet";
    public const string DIAMOND6 = "diamon6";
    public const string DIAMOND7 = "diamon7";
    /// <summary>
    /// Cells are numbered row by row, five per row, so element k of every line is k, k + 5 or k +
    /// 10, picking row 0, 1 or 2 of column k; e.g. {5,6,2,8,9} stays on row 1 but takes row 0 in
    /// the middle column.
    /// </summary>
    public static List<List<int>> LineMaker = new List<List<int>>
    {
        new List<int>{5,6,7,8,9},
        new List<int>{0,1,2,3,4},
        new List<int>{10,11,12,13,14},
        new List<int>{5,6,2,8,9},
        new List<int>{5,6,12,8,9},
        new List<int>{0,1,7,3,4},
        new List<int>{10,11,7,13,14},
        new List<int>{0,11,2,13,4},
        new List<int>{10,1,12,3,14},
        new List<int>{5,1,12,3,9},
        new List<int>{10,6,2,8,14},
        new List<int>{0,6,12,8,4},
        new List<int>{5,11,7,3,9},
        new List<int>{5,1,7,13,9},
        new List<int>{10,6,7,8,14},
        new List<int>{0,6,7,8,4},
        new List<int>{5,11,12,13,9},
        new List<int>{5,1,2,3,9},
        new List<int>{10,11,7,3,4},
        new List<int>{0,1,7,13,14}
    };
}
