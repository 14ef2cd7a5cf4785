/*
 * Serializable room layout nested three levels deep. RoomConfigList holds RoomConfig entries, each
 * with its own group, name, currency_code and selected flag. Each RoomConfig lists TableConfig
 * entries, and each TableConfig pairs a count with one Table setting.
 */
using System;

namespace TELRINIA.Entities
{
    [Serializable]
    public class Table
    {
        public int id;
        public bool template;
        public double cash;
        public double min_cash;
        public int total_users;
        public int count_users;
        public bool has_password;
    }

    [Serializable]
    public class TableConfig
    {
        public int count;
        /// <summary>
        /// A single Table value sits beside count here, not an array of tables.
        /// </summary>
        public Table setting;
    }

    [Serializable]
    public class RoomConfig
    {
        public string group;
        public bool selected;
        public string currency_code;
        public string name;
        public TableConfig[] tables;
    }

    [Serializable]
    public class RoomConfigList
    {
        public RoomConfig[] rooms;
    }

}
