// Stand-in for the PDU device: not the real firmware. Its answer to NetMsgTest's search and configure
// packets on UDP 65534, read from and written to the same state that the TCP commands use.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace PduStandIn
{
    class Search
    {
        private const int Udp_Port = 65534;
        private readonly Device device;

        public Search(Device device)
        {
            this.device = device;
        }

        /// <summary>
        /// Bind UDP 65534 with broadcast and address reuse (several stand-ins side by side), answer each packet
        /// </summary>
        public void Run()
        {
            Socket udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            byte[] buffer = new byte[2048];

            udp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.EnableBroadcast = true;
            udp.Bind(new IPEndPoint(IPAddress.Any, Udp_Port));

            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length = udp.ReceiveFrom(buffer, ref from);
                byte[] reply;

                lock (device) { reply = Answer(buffer, length); }
                if (reply != null) { udp.SendTo(reply, new IPEndPoint(((IPEndPoint)from).Address, Udp_Port)); }   //to the searcher
            }
        }

        /// <summary>
        /// The answer to one packet, or null
        /// </summary>
        private byte[] Answer(byte[] data, int length)
        {
            byte[] reply = new byte[150];
            byte[] mac = device.Mac.Split('.').Select(x => Convert.ToByte(x, 16)).ToArray();
            int i;

            if (length < 33) { return null; }
            for (i = 0; i < 32; i++)                                                //0x44 0xAA eight times, 0xFF sixteen times
            {
                if (data[i] != ((i >= 16) ? 0xFF : ((i % 2 == 0) ? 0x44 : 0xAA))) { return null; }
            }
            for (i = 0; i < 32; i++) { reply[i] = (byte)((i >= 16) ? 0xFF : ((i % 2 == 0) ? 0x33 : 0xAA)); }

            if (data[32] == 0x00)                                                   //search: what the device holds
            {
                byte[] name = Program.Wire.GetBytes(device.Name);
                reply[32] = 0x01;
                reply[33] = (byte)Math.Min(name.Length, 15);
                Array.Copy(name, 0, reply, 34, reply[33]);
                reply[49] = 1;                                                      //style
                Array.Copy(mac, 0, reply, 50, 6);
                Put_Ip(reply, 56, device.Ip);
                Put_Ip(reply, 60, device.Sub);
                Put_Ip(reply, 64, device.Gate);
                Put_Port(reply, 72, device.Port_Local);
                Put_Port(reply, 74, device.Port_Local);
                Put_Port(reply, 77, device.Port_Web);
                reply[79] = (byte)device.Dhcp;
                Put_Ip(reply, 80, device.Dns);
                Program.Wire.GetBytes(Device.Version, 0, 7, reply, 141);
                return reply;
            }

            if ((data[32] != 0x04) || (length < 150)) { return null; }
            for (i = 0; i < 6; i++)
            {
                if (data[50 + i] != mac[i]) { return null; }                        //not this device
            }

            byte check = 6;                                                         //frmTest.CheckSum(data, 115)
            for (i = 33; i < 148; i++) { check += data[i]; }
            reply[32] = 0x05;
            reply[33] = (byte)((check == data[149]) ? 0 : 1);
            if (check != data[149]) { return reply; }

            device.Name = Program.Wire.GetString(data, 34, Math.Min((int)data[33], 15)).Split('\0')[0];   //a C string
            device.Ip = Get_Ip(data, 56);
            device.Sub = Get_Ip(data, 60);
            device.Gate = Get_Ip(data, 64);
            device.Port_Local = data[72] + data[73] * 256;
            device.Port_Web = data[77] + data[78] * 256;
            device.Dhcp = data[79];
            device.Dns = Get_Ip(data, 80);
            return reply;
        }

        private static string Get_Ip(byte[] data, int index)
        {
            return new IPAddress(data.Skip(index).Take(4).ToArray()).ToString();
        }

        private static void Put_Ip(byte[] data, int index, string ip)
        {
            IPAddress address;
            if (IPAddress.TryParse(ip.Trim('\0'), out address)) { address.GetAddressBytes().CopyTo(data, index); }
        }

        private static void Put_Port(byte[] data, int index, int port)                  //low byte first
        {
            data[index] = (byte)(port & 0xff);
            data[index + 1] = (byte)(port >> 8);
        }
    }
}
