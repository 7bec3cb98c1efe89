// Stand-in for the game's TCP servers' framing and connection loop: [ushort frame size][ushort packet id][body], little-endian.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer;

public abstract class Frames
{
    readonly TcpListener listener;

    protected Frames(IPAddress address, int port)
    {
        listener = new TcpListener(address, port);
        listener.Start();
        new Thread(Accept) { IsBackground = true, Name = GetType().Name }.Start();
    }

    public void Stop() => listener.Stop();

    // Answers one packet from the client.
    protected abstract void Serve(Connection connection, int id, BinaryReader body);

    protected virtual void Closed(Connection connection)
    {
    }

    void Accept()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            new Thread(() => Receive(new Connection(client.GetStream()))) { IsBackground = true }.Start();
        }
    }

    void Receive(Connection connection)
    {
        var header = new byte[4];
        try
        {
            while (ReadFully(connection.Stream, header))
            {
                var body = new byte[BitConverter.ToUInt16(header, 0) - header.Length];
                if (!ReadFully(connection.Stream, body))
                    break;
                int id = BitConverter.ToUInt16(header, 2);
                try { Serve(connection, id, new BinaryReader(new MemoryStream(body), Encoding.UTF8)); }
                catch (Exception e) when (e is not IOException) { Console.WriteLine("GameServer: " + GetType().Name + " packet " + id + ": " + e.Message); }
            }
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException or EndOfStreamException)
        {
        }
        Closed(connection);
        connection.Stream.Close();
    }

    static bool ReadFully(Stream stream, byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
            if ((n = stream.Read(buffer, read, buffer.Length - read)) <= 0)
                return false;
        return true;
    }

    public sealed class Connection
    {
        public readonly NetworkStream Stream;
        public ulong Wid, FriendWid;

        public Connection(NetworkStream stream)
        {
            Stream = stream;
        }

        public void Send(int id, Action<BinaryWriter> body = null)
        {
            var memory = new MemoryStream();
            var writer = new BinaryWriter(memory, Encoding.UTF8);
            writer.Write((ushort)0);
            writer.Write((ushort)id);
            body?.Invoke(writer);
            writer.Flush();
            var frame = memory.ToArray();
            BitConverter.GetBytes((ushort)frame.Length).CopyTo(frame, 0);
            lock (this)
            {
                try { Stream.Write(frame); }
                catch (Exception e) when (e is IOException or ObjectDisposedException) { }
            }
        }
    }
}
