/*
 * Serializable data for a prize configuration: a currency code, two fee values and a list of
 * items, each with an ID, two icon textures, a title, a level number and flags marking whether
 * each icon has loaded.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Syrevia.QuaySo
{
    [System.Serializable]
    public class AwardConfig
    {
        public string CurrencyCode;
        public double Quay1LanFee;
        public double Quay10LanFee;
        public List<AwardConfigItem> AwardList;
    }

    [System.Serializable]
    public class AwardConfigItem
    {
        public string itemID;
        public Texture2D icon;
        public Texture2D icon_inactive;
        public string title;
        public int importantLevel;
        public bool isLoadIconDone;
        public bool isLoadIconInactiveDone;
    }
}
