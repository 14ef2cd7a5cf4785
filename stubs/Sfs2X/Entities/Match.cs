// Stand-in for Sfs2X (SmartFoxServer 2X client API): Sfs2X.Entities.Match, imported by src but no member used.
namespace Sfs2X.Entities.Match
{
    public enum LogicOperator { AND, OR }
}
