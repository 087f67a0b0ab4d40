using UnityEngine;
using System.Collections.Generic;

using UnityOSC;
/// <summary>
/// This struct groups an OSC client with its log lines and messages.
/// </summary>
public struct ClientLog
{
	public List<string> log;
	public List<OSCMessage> messages;

	public OSCClient client;
}
public struct ServerLog
{
	public List<string> log;
	public List<OSCPacket> packets;

	public OSCServer server;
}
