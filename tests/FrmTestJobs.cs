using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NetMsgTest;
using Xunit;

namespace Tests
{
    /// <summary>
    /// NetMsgTest jobs, through frmTest itself, with the two stand-in devices of stubs/netns.sh
    /// (one at a time: frmTest holds UDP port 65534)
    /// </summary>
    [Collection("frmTest")]
    public class FrmTestJobs : IDisposable
    {
        private const string A = "PDU-A 00.1A.2B.3C.4D.01 10.250.0.11", B = "PDU-B 00.1A.2B.3C.4D.02 10.250.0.12";
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private readonly frmTest form = new frmTest();
        private readonly List<string> messages = new List<string>();                //message boxes shown, and closed
        private readonly System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer { Interval = 50 };

        public FrmTestJobs()
        {
            watch.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    messages.Add((string)box.GetType().GetField("msgbox_text", Private).GetValue(box));
                    box.Close();
                }
            };
            watch.Start();
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            watch.Dispose();
            form.Close();
        }

        private T Field<T>(string name)
        {
            return (T)typeof(frmTest).GetField(name, Private).GetValue(form);
        }

        private static bool Pump(Func<bool> done, int milliseconds = 5000)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done() && (clock.ElapsedMilliseconds < milliseconds))
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        private ListView List
        {
            get { return Field<ListView>("lstView"); }
        }

        private string[] Search()                                                   //"name MAC IP" of each device listed
        {
            Field<Button>("btnHost").PerformClick();
            Pump(() => List.Items.Count >= 2);
            Pump(() => false, 300);                                                 //and no more
            return List.Items.Cast<ListViewItem>().Select(i => i.Text.TrimEnd('\0') + " " + i.SubItems[1].Text + " " + i.SubItems[2].Text)
                       .OrderBy(s => s).ToArray();
        }

        private void Select(string device)
        {
            Search();
            List.Items.Cast<ListViewItem>().First(i => device.Contains(i.SubItems[1].Text)).Selected = true;
            Application.DoEvents();
        }

        private void Configure(string name, string ip)
        {
            int shown = messages.Count;
            Field<TextBox>("txtHostname").Text = name;
            Field<TextBox>("txtIP").Text = ip;
            Field<Button>("btnControl").PerformClick();
            Assert.True(Pump(() => messages.Count > shown));
            Assert.Equal("主机配置成功！", messages.Last());
        }

        [Fact]
        public void Start_OpensTheWindowWithItsIcon()
        {
            Assert.True(form.Visible);
            Assert.Equal(16, form.Icon.Width);                                      //the placeholder of frmTest.resx
            Assert.Equal("搜索设备", Field<Button>("btnHost").Text);
        }

        [Fact]
        public void Search_ListsEachDeviceOnce()
        {
            Assert.Equal(new[] { A, B }, Search());
            Assert.Equal("总计:2", Field<Label>("lblTotal").Text);
        }

        [Fact]
        public void Select_FillsTheFields_DhcpOnDisablesThem()
        {
            Select(B);

            string[] fields = { "txtHostname", "txtMac", "txtIP", "txtNetMa", "txtHostG", "dnstxt", "wport_text", "txtVersion" };
            Assert.Equal(new[] { "PDU-B", "00.1A.2B.3C.4D.02", "10.250.0.12", "255.255.255.0", "10.250.0.1", "10.250.0.1", "80", "1.02.07" },
                         fields.Select(f => Field<TextBox>(f).Text.TrimEnd('\0')));
            Assert.Equal(0, Field<ComboBox>("cmbDhcp").SelectedIndex);                //DHCP 关闭

            string[] addresses = { "txtIP", "txtNetMa", "txtHostG", "dnstxt" };
            Field<ComboBox>("cmbDhcp").SelectedIndex = 1;                           //开启
            Assert.All(addresses, f => Assert.False(Field<TextBox>(f).Enabled));
            Field<ComboBox>("cmbDhcp").SelectedIndex = 0;
            Assert.All(addresses, f => Assert.True(Field<TextBox>(f).Enabled));
        }

        [Fact]
        public void Configure_ChangesTheSelectedDevice()
        {
            Select(B);
            Configure("PDU-X", "10.250.0.13");
            try
            {
                Assert.Equal(new[] { A, "PDU-X 00.1A.2B.3C.4D.02 10.250.0.13" }, Search());
            }
            finally
            {
                Select("00.1A.2B.3C.4D.02");
                Configure("PDU-B", "10.250.0.12");                                  //set it back
            }
            Assert.Equal(new[] { A, B }, Search());
        }

        [Fact]
        public void Configure_NeedsASelectionAndAValidIp()
        {
            Field<Button>("btnControl").PerformClick();
            Assert.Equal(new[] { "没有选择主机，请先选择主机" }, messages);

            Select(A);
            Field<TextBox>("txtIP").Text = "10.250.0.300";
            Field<Button>("btnControl").PerformClick();
            Pump(() => false, 500);
            Assert.Single(messages);                                                //no answer: nothing was sent
            Assert.Equal(new[] { A, B }, Search());
        }

        [Fact]
        public void DoubleClick_OpensTheBrowserAtTheDevice()
        {
            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("BROWSER_LOG", log);                //where stubs/browser.sh records
            Select(A);

            typeof(Control).GetMethod("OnMouseDoubleClick", Private).Invoke(List, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 10, 10, 0) });
            Assert.True(Pump(() => File.ReadAllText(log).Length > 0));
            Assert.Equal("http://10.250.0.11\n", File.ReadAllText(log));
            File.Delete(log);
        }

        [Fact]
        public void Exit_ClosesTheWindowAndFreesThePort()
        {
            Assert.Throws<SocketException>(() => new UdpClient(65534));            //held: not even a socket that reuses the address binds

            Field<Button>("btnCancel").PerformClick();
            Application.DoEvents();

            Assert.True(form.IsDisposed);
            UdpClient probe = new UdpClient();
            probe.ExclusiveAddressUse = true;
            probe.Client.Bind(new IPEndPoint(IPAddress.Any, 65534));
            probe.Close();
        }
    }
}
