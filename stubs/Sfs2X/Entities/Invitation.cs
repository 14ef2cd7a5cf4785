// Stand-in for Sfs2X (SmartFoxServer 2X client API): Invitation / SFSInvitation received with SFSEvent.INVITATION.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Invitation
{
    public interface Invitation
    {
        int Id { get; }
        User Inviter { get; }
        User Invitee { get; }
        int SecondsForAnswer { get; }
        ISFSObject Params { get; }
    }

    public class SFSInvitation : Invitation
    {
        public int Id { get; }
        public User Inviter { get; }
        public User Invitee { get; }
        public int SecondsForAnswer { get; }
        public ISFSObject Params { get; }

        public SFSInvitation(int id, User inviter, User invitee, int secondsForAnswer, ISFSObject parameters)
        {
            Id = id;
            Inviter = inviter;
            Invitee = invitee;
            SecondsForAnswer = secondsForAnswer;
            Params = parameters ?? new SFSObject();
        }
    }
}
