/*
 * Defines TCPErrorCode, the failure reasons for the TCP client. Its first member, None, is value
 * 0, which is the enum's default.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography;
using UnityEngine;
using GlobalDefines;
using LitJson;
using Random = UnityEngine.Random;

namespace LO_ClientNetwork
{
	public enum TCPErrorCode
	{
		None,
		PacketHeaderLengthError,
		PacketDataLengthError,
		ProcessPacketException,
		SocketReceiveError,        // a socket error has occured
		SocketException,
		ServerSideDisconnect,
	}
}
