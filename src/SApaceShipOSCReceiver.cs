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

/// <summary>
/// Steers this ship from OSC messages sent to its port: the first argument of the newest message
/// becomes receiveButton (1 turns right, 2 thrusts, 3 turns left, 0 stops).
/// </summary>
public class SApaceShipOSCReceiver : MonoBehaviour
{
	public int port;

	private ServerLog serverLog;
	private int handled;

	void Start () {
		serverLog = new ServerLog { server = new OSCServer (port), packets = new List<OSCPacket> (), log = new List<string> () };
		serverLog.server.PacketReceivedEvent += OnPacketReceived;
	}

	// Called on the server's thread.
	void OnPacketReceived (OSCServer sender, OSCPacket packet) {
		lock (serverLog.packets) {
			serverLog.packets.Add (packet);
			serverLog.log.Add (packet.Address + " " + string.Join (" ", packet.Data));
		}
	}

	void Update () {
		lock (serverLog.packets) {
			if (serverLog.packets.Count == handled) return;
			handled = serverLog.packets.Count;
			OSCPacket newest = serverLog.packets [handled - 1];
			if (newest.Data.Count > 0 && (newest.Data [0] is int || newest.Data [0] is float))
				GetComponent<spaceship> ().receiveButton = System.Convert.ToInt32 (newest.Data [0]);
		}
	}

	void OnDestroy () {
		serverLog.server.Close ();
	}
}
