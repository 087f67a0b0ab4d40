using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityOSC
{
	/// <summary>
	/// Receives OSC messages on a UDP port, on a background thread, and raises PacketReceivedEvent
	/// for each; other datagrams are dropped.
	/// </summary>
	public class OSCServer
	{
		public event PacketReceivedEventHandler PacketReceivedEvent;

		private readonly UdpClient udp;

		public OSCServer(int port)
		{
			udp = new UdpClient(port);
			new Thread(Receive) { IsBackground = true }.Start();
		}

		private void Receive()
		{
			var sender = new IPEndPoint(IPAddress.Any, 0);
			try
			{
				while (true)
				{
					OSCMessage message = OSCMessage.Unpack(udp.Receive(ref sender));
					if (message != null) PacketReceivedEvent?.Invoke(this, message);
				}
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
			{
				// Close() ends the wait.
			}
		}

		/// <summary>Frees the port.</summary>
		public void Close() => udp.Close();
	}
}
