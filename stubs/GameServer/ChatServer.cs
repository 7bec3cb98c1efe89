// Stand-in for the game's chat server: login (with the account's system notices), friend rooms, and messages echoed to everyone in the room.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace GameServer;

public sealed class ChatServer : Frames
{
    // Packet ids: the index of the name in the client's C2CH and CH2C enums.
    const int C2CH_LOGIN = 0, C2CH_FRIEND_CREATE_ROOM = 1, C2CH_FRIEND_CHAT_MSG = 2, C2CH_FRIEND_ROOM_LEAVE = 3;
    const int CH2C_LOGIN = 0, CH2C_FRIEND_CREATE_ROOM = 1, CH2C_FRIEND_CHAT_MSG_NTF = 3, CH2C_FRIEND_ROOM_ENTER_NTF = 5,
        CH2C_FRIEND_ROOM_LEAVE_NTF = 6, CH2C_FRIEND_ROOM_LEAVE = 7, CH2C_SYSTEM_NOTICE = 9;

    readonly Dictionary<ulong, List<Connection>> rooms = new();
    readonly Account account;
    ulong lastRoom;

    public ChatServer(Account account, IPAddress address, int port) : base(address, port)
    {
        this.account = account;
    }

    protected override void Serve(Connection c, int id, BinaryReader body)
    {
        lock (rooms)
        {
            switch (id)
            {
                case C2CH_LOGIN:
                    c.Wid = body.ReadUInt64();
                    ulong friend = body.ReadUInt64();
                    c.Send(CH2C_LOGIN, w => w.Write(0));
                    lock (account)
                        foreach (var notice in account.Objects("GameNotices"))
                            c.Send(CH2C_SYSTEM_NOTICE, w =>
                            {
                                w.Write((byte)(int)notice["NoticeType"]);
                                w.Write((string)notice["Title"]);
                                w.Write((string)notice["NoticeMsg"]);
                            });
                    if (body.ReadByte() == 1)
                        CreateRoom(c, friend);
                    break;
                case C2CH_FRIEND_CREATE_ROOM:
                    CreateRoom(c, body.ReadUInt64());
                    break;
                case C2CH_FRIEND_CHAT_MSG:
                    ulong room = body.ReadUInt64();
                    string msg = body.ReadString();
                    if (rooms.TryGetValue(room, out var members))
                        members.ForEach(m => m.Send(CH2C_FRIEND_CHAT_MSG_NTF, w =>
                        {
                            w.Write(c.Wid);
                            w.Write(msg);
                        }));
                    break;
                case C2CH_FRIEND_ROOM_LEAVE:
                    Leave(c, body.ReadUInt64());
                    break;
            }
        }
    }

    protected override void Closed(Connection c)
    {
        lock (rooms)
            foreach (var room in rooms.Where(r => r.Value.Contains(c)).Select(r => r.Key).ToList())
                Leave(c, room);
    }

    void CreateRoom(Connection c, ulong friend)
    {
        ulong room = ++lastRoom;
        rooms[room] = new List<Connection> { c };
        c.Send(CH2C_FRIEND_CREATE_ROOM, w =>
        {
            w.Write(0);
            w.Write(room);
            w.Write(friend);
        });
        c.Send(CH2C_FRIEND_ROOM_ENTER_NTF, w =>
        {
            w.Write(room);
            w.Write(c.Wid);
        });
    }

    void Leave(Connection c, ulong room)
    {
        if (!rooms.TryGetValue(room, out var members) || !members.Remove(c))
            return;
        c.Send(CH2C_FRIEND_ROOM_LEAVE, w => w.Write(room));
        members.ForEach(m => m.Send(CH2C_FRIEND_ROOM_LEAVE_NTF, w => w.Write(room)));
        if (members.Count == 0)
            rooms.Remove(room);
    }
}
