using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

namespace UnityOSC
{
	/// <summary>
	/// What an OSCServer receives: an address and its arguments.
	/// </summary>
	public abstract class OSCPacket
	{
		public string Address;
		public List<object> Data = new List<object>();
	}

	/// <summary>
	/// An OSC 1.0 message with int32 (i), float32 (f) and string (s) arguments.
	/// </summary>
	public class OSCMessage : OSCPacket
	{
		/// <summary>
		/// Decodes a datagram: big-endian numbers, every part padded to 4 bytes. Null when it is not
		/// such a message.
		/// </summary>
		public static OSCMessage Unpack(byte[] data)
		{
			int at = 0;
			try
			{
				var message = new OSCMessage { Address = ReadString(data, ref at) };
				string tags = ReadString(data, ref at);
				if (!message.Address.StartsWith("/") || !tags.StartsWith(",")) return null;
				foreach (char tag in tags.Substring(1))
				{
					if (tag == 's') message.Data.Add(ReadString(data, ref at));
					else if (tag == 'i') message.Data.Add(BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(at)));
					else if (tag == 'f') message.Data.Add(BinaryPrimitives.ReadSingleBigEndian(data.AsSpan(at)));
					else return null;
					if (tag != 's') at += 4;
				}
				return at == data.Length ? message : null;
			}
			catch (ArgumentException)
			{
				// A part runs past the end of the datagram.
				return null;
			}
		}

		private static string ReadString(byte[] data, ref int at)
		{
			int end = Array.IndexOf(data, (byte)0, at);
			string text = Encoding.UTF8.GetString(data, at, end - at);
			at = (end + 4) & ~3;
			return text;
		}
	}

	/// <summary>
	/// Only the type that ClientLog names: nothing in this game sends OSC.
	/// </summary>
	public class OSCClient { }
}
