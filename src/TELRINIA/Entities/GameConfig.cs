/*
 * Serializable configuration records. GameConfig describes one game entry and ConstConfig one
 * key/value string pair. GameConfigList groups arrays of both.
 */
using System;

namespace TELRINIA.Entities
{
    [Serializable]
    public class GameConfig
    {
        public string name = string.Empty;
        public string icon = string.Empty;
        public string message = string.Empty;
        public string url = string.Empty;
        /// <summary>
        /// The initializers give a new GameConfig active and isActiveHu as true, jackpot disabled
        /// and jackpotCash at zero.
        /// </summary>
        public bool active = true;
        public bool isActiveHu = true;
		public bool enableJackpot = false;
        public double jackpotCash = 0;

        /// <summary>
        /// Sets six fields; enableJackpot and jackpotCash keep their current values.
        /// </summary>
        public void SetValue(string name, string icon, string message, string url, bool active, bool isActiveHu)
        {
            this.name = name;
            this.icon = icon;
            this.message = message;
            this.url = url;
            this.active = active;
            this.isActiveHu = isActiveHu;
        }
    }

    [Serializable]
    public class ConstConfig
    {
        public string key = string.Empty;
        public string value = string.Empty;
    }

    [Serializable]
    public class GameConfigList
    {
        public GameConfig[] games;
        public ConstConfig[] consts;
    }

}
