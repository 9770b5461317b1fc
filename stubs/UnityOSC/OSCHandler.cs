// Stand-in for UnityOSC's OSCHandler: sends OSC 1.0 messages by UDP to the client "Unity" (OSC_HOST, OSC_PORT; default 127.0.0.1:9000).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

public class OSCHandler
{
    private static readonly OSCHandler instance = new OSCHandler();

    private UdpClient client;

    public static OSCHandler Instance => instance;

    public void Init()
    {
        string host = Environment.GetEnvironmentVariable("OSC_HOST");
        string port = Environment.GetEnvironmentVariable("OSC_PORT");
        this.client?.Dispose();
        this.client = new UdpClient();
        this.client.Connect(string.IsNullOrEmpty(host) ? "127.0.0.1" : host, string.IsNullOrEmpty(port) ? 9000 : int.Parse(port));
    }

    // Init creates the one client, "Unity", that clientId names.
    public void SendMessageToClient<T>(string clientId, string address, List<T> values)
    {
        byte[] packet = EncodeMessage(address, values);
        // clientId is not read, so every message goes to the one client made by Init. UnityOSC
        // instead looks the client up by that id.
        this.client.Send(packet, packet.Length);
    }

    // OSC 1.0 message: address, type tag string, then the arguments (big-endian, strings padded to 4 bytes).
    private static byte[] EncodeMessage<T>(string address, List<T> values)
    {
        StringBuilder typeTags = new StringBuilder(",");
        MemoryStream arguments = new MemoryStream();

        foreach (T value in values)
        {
            object argument = value;
            if (argument is int i)
            {
                typeTags.Append('i');
                WriteBigEndian(arguments, BitConverter.GetBytes(i));
            }
            else if (argument is float f)
            {
                typeTags.Append('f');
                WriteBigEndian(arguments, BitConverter.GetBytes(f));
            }
            else if (argument is string s)
            {
                typeTags.Append('s');
                WritePaddedString(arguments, s);
            }
            else
            {
                throw new ArgumentException("OSC arguments must be int, float or string, not " +
                                            (argument == null ? "null" : argument.GetType().Name));
            }
        }

        MemoryStream message = new MemoryStream();
        WritePaddedString(message, address);
        WritePaddedString(message, typeTags.ToString());
        arguments.WriteTo(message);
        return message.ToArray();
    }

    private static void WriteBigEndian(Stream stream, byte[] bytes)
    {
        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
        stream.Write(bytes, 0, bytes.Length);
    }

    private static void WritePaddedString(Stream stream, string text)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
        int padding = 4 - bytes.Length % 4;
        stream.Write(new byte[padding], 0, padding);
    }
}
