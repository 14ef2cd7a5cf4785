// Stand-in for Sfs2X (SmartFoxServer 2X client API): User / SFSUser and Room / SFSRoom.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    /// <summary>
    /// The library's User interface has many more members, such as PlayerId and IsPlayer. This stub
    /// keeps only the id, the name, IsItMe and the variables.
    /// </summary>
    public interface User
    {
        int Id { get; }
        string Name { get; }
        bool IsItMe { get; }
        UserVariable GetVariable(string name);
        bool ContainsVariable(string name);
        void SetVariable(UserVariable userVariable);
        List<UserVariable> GetVariables();
    }

    /// <summary>
    /// The library's Room interface also has more members, such as UserCount and MaxUsers. Only the
    /// members below exist here.
    /// </summary>
    public interface Room
    {
        int Id { get; }
        string Name { get; }
        string GroupId { get; }
        bool IsGame { get; }
        bool IsJoined { get; set; }
        RoomVariable GetVariable(string name);
        bool ContainsVariable(string name);
        void SetVariable(RoomVariable roomVariable);
        List<RoomVariable> GetVariables();
    }

    // Variables by name; setting a NULL-typed variable removes it.
    public class VariableTable<T> where T : UserVariable
    {
        readonly Dictionary<string, T> vars = new Dictionary<string, T>();

        public T Get(string name) => name != null && vars.TryGetValue(name, out var v) ? v : default(T);
        public bool Contains(string name) => name != null && vars.ContainsKey(name);
        public List<T> All() => vars.Values.ToList();

        public void Set(T v)
        {
            if (v.IsNull())
            {
                vars.Remove(v.Name);
            }
            else
            {
                vars[v.Name] = v;
            }
        }
    }

    public class SFSUser : User
    {
        readonly VariableTable<UserVariable> vars = new VariableTable<UserVariable>();

        public int Id { get; }
        public string Name { get; }
        public bool IsItMe { get; }

        public SFSUser(int id, string name, bool isItMe = false)
        {
            Id = id;
            Name = name;
            IsItMe = isItMe;
        }

        public UserVariable GetVariable(string name) => vars.Get(name);
        public bool ContainsVariable(string name) => vars.Contains(name);
        public void SetVariable(UserVariable userVariable) => vars.Set(userVariable);
        public List<UserVariable> GetVariables() => vars.All();
        public override string ToString() => "[User: " + Name + ", Id: " + Id + ", isItMe: " + IsItMe + "]";
    }

    public class SFSRoom : Room
    {
        readonly VariableTable<RoomVariable> vars = new VariableTable<RoomVariable>();

        public int Id { get; }
        public string Name { get; }
        public string GroupId { get; }
        public bool IsGame { get; }
        public bool IsJoined { get; set; }

        public SFSRoom(int id, string name, string groupId = "default", bool isGame = false)
        {
            Id = id;
            Name = name;
            GroupId = groupId;
            IsGame = isGame;
        }

        public RoomVariable GetVariable(string name) => vars.Get(name);
        public bool ContainsVariable(string name) => vars.Contains(name);
        public void SetVariable(RoomVariable roomVariable) => vars.Set(roomVariable);
        public List<RoomVariable> GetVariables() => vars.All();
        public override string ToString() => "[Room: " + Name + ", Id: " + Id + ", GroupId: " + GroupId + "]";
    }
}
