// Stand-in for Sfs2X (SmartFoxServer 2X client API): Sfs2X.Logging, imported by src but no member used.
namespace Sfs2X.Logging
{
    public enum LogLevel { DEBUG = 100, INFO = 200, WARN = 300, ERROR = 400 }
}
