// Stand-in for Sfs2X (SmartFoxServer 2X client API): ConfigData, the connection settings.
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 9933;
        public string Zone { get; set; }
        public bool Debug { get; set; }
        // No BlueBox (HTTP tunnel) in the stand-in: kept for callers, always plain TCP.
        public bool UseBlueBox { get; set; }
    }
}
