/*
 * Callback signature taking the receiving OSCServer and the packet.
 */
namespace UnityOSC
{
	public delegate void PacketReceivedEventHandler(OSCServer sender, OSCPacket packet);
}
