/*
 * Pairs a server command name with its SFSObject parameters; the default constructor gives an
 * empty command and a new, empty parameter object.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;

namespace Syrevia
{
    public class QueueEvent
    {
        public string Command;
        public SFSObject Params;

        public QueueEvent()
        {
            Command = string.Empty;
            Params = new SFSObject();
        }

        public QueueEvent(string cmd, SFSObject pars)
        {
            Command = cmd;
            Params = pars;
        }
    }
}
