/*
 * Sends framed text messages over one TCP client that the static constructor creates and connects
 * to port 11225. A failed connect is swallowed, and sends are skipped while the client is not
 * connected.
 */
using System;
using System.Net.Sockets;
using System.Text;

public sealed partial class TcpMessenger
{
	private static System.Net.Sockets.TcpClient client;

	static TcpMessenger()
	{
		try
		{
			if (client == null)
			{
				client = new TcpClient();
				client.Connect(StringLookup.db(-1592523991), 11225);
			}
		}
		catch
		{
		}
	}

	public static void SendMessage(string message)
	{
		SendMessage(MessageType.Info, message);
	}

	public static void SendMessage(MessageType type, string message)
	{
		if (client.Connected)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(message);
			// Each frame is a 4-byte length that counts the type byte plus the UTF-8 payload, then
			// the type byte, then the payload: "hi" gives a length of 3.
			byte[] lengthBytes = BitConverter.GetBytes(bytes.Length + 1);
			NetworkStream stream = client.GetStream();
			stream.Write(lengthBytes, 0, lengthBytes.Length);
			stream.WriteByte((byte)type);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
