namespace Syrevia
{
    public static class Extension
    {
        /// <summary>
        /// Null-safe ToString for values out of MiniJSON; null gives "".
        /// </summary>
        public static string ForceString(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }
    }
}
