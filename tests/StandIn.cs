using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using API;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A stand-in PDU device of stubs/, started on 127.0.0.1 and a free port for one test class
    /// </summary>
    public class StandIn : IDisposable
    {
        public readonly int Port;
        private readonly Process process;

        public StandIn()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PduStandIn.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --ip 127.0.0.1 --port " + Port +
                " --loads 0.1,0.2,0.3,0.4,0.5,0.6,0.7,0.8 --temperature 21.5 --humidity 55")
            { UseShellExecute = false, RedirectStandardOutput = true });
            process.StandardOutput.ReadLine();                                      //listening
        }

        public void Dispose()
        {
            process.Kill();
        }
    }

    /// <summary>
    /// Tests through API_Class against the stand-in; every client a test opens is logged out and closed after it
    /// </summary>
    public abstract class PduTest : IClassFixture<StandIn>, IDisposable
    {
        private readonly StandIn device;
        private readonly List<API_Class> opened = new List<API_Class>();

        protected PduTest(StandIn device)
        {
            this.device = device;
        }

        protected API_Class Open()
        {
            API_Class pdu = new API_Class();
            Assert.True(pdu.Connect("127.0.0.1", device.Port, 3000));
            opened.Add(pdu);
            return pdu;
        }

        protected API_Class Login(string user = "admin", string password = "admin", sbyte expected = 1)
        {
            API_Class pdu = Open();
            byte port = 0;
            Assert.Equal(expected, pdu.Login_Send(user, password, ref port));
            return pdu;
        }

        public void Dispose()
        {
            foreach (API_Class pdu in opened)
            {
                pdu.Login_Out();
                pdu.Disconnect();
            }
        }
    }
}
