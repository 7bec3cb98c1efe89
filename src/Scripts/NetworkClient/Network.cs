/*
 * Holds one NetClient for the battle server and one for the chat server, typed by the S2C and CH2C
 * enums, and routes each send to the matching client.
 */
using System;
using LO_ClientNetwork;

public class Network : SingleTon<Network>
{
	private NetClient _battleClient = new NetClient(typeof(S2C));
	private NetClient _chatClient = new NetClient(typeof(CH2C));

	public void InitConnect()
	{
		// Closes both clients but opens neither.
		_battleClient.Close();
		_chatClient.Close();
	}

	public void OnConnectedToBattleServer(string ip, int port, string instantKey)
	{
		// Once the battle client is connected, it sends C2S_PACKET_VERSION with a null body.
		_battleClient.Connect(ip, port, () => _battleClient.Send((ushort)C2S.C2S_PACKET_VERSION, null));
	}

	public void OnConnectedToChatServer(string ip, int port, Action onConnected)
	{
		_chatClient.Connect(ip, port, onConnected);
	}

	public void SendBattle(C2S packetID, IXBinaryWritable packet)
	{
		_battleClient.Send((ushort)packetID, packet);
	}

	public void SendChat(C2CH packetID, IXBinaryWritable packet)
	{
		_chatClient.Send((ushort)packetID, packet);
	}

	public void SwapPacket()
	{
		_battleClient.SwapPacket();
		_chatClient.SwapPacket();
	}

	/// <summary>
	/// Each Update calls SwapPacket, which handles the battle client first and the chat client
	/// second.
	/// </summary>
	private void Update()
	{
		SwapPacket();
	}
}
