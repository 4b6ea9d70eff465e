using System;
using System.Linq;
using API;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test a ChangerAPI job, through API_Class against the stand-in device
    /// </summary>
    public class ChangerJobs : PduTest
    {
        public ChangerJobs(StandIn device) : base(device) { }

        private static bool[] Mask(params int[] sockets)                            //sockets 1 - 8
        {
            bool[] mask = new bool[8];
            foreach (int s in sockets) { mask[s - 1] = true; }
            return mask;
        }

        private static bool[] States(API_Class pdu)
        {
            bool[] state = new bool[8];
            Assert.True(pdu.Get_Socket_State(state));
            return state;
        }

        [Fact]
        public void Connect_Disconnect()
        {
            API_Class pdu = Open();
            pdu.Disconnect();

            byte port = 0;
            Assert.Equal(-2, pdu.Login_Send("admin", "admin", ref port));           //closed
            Assert.False(new API_Class().Connect("127.0.0.1", 1, 1000));            //nothing listens
        }

        [Fact]
        public void Login_LoginOut()
        {
            API_Class pdu = Open();
            byte port = 0;

            Assert.Equal(1, pdu.Login_Send("admin", "admin", ref port));
            Assert.Equal(255, port);
            Assert.True(pdu.Login_Out());
            Assert.False(pdu.Get_Socket_State(new bool[8]));                       //logged out
        }

        [Fact]
        public void Get_Socket_State()
        {
            API_Class pdu = Login();

            Assert.Equal(1, pdu.Socket_Control(Mask(1, 2, 3, 4, 5, 6, 7, 8), true));
            Assert.Equal(1, pdu.Socket_Control(Mask(3, 8), false));
            Assert.Equal(new[] { true, true, false, true, true, true, true, false }, States(pdu));
        }

        [Fact]
        public void Socket_Control_Hand_Control()
        {
            API_Class pdu = Login();

            Assert.Equal(1, pdu.Socket_Control(Mask(1, 2), true));
            Assert.Equal(1, pdu.Hand_Control(1, 2));                               //close
            Assert.Equal(1, pdu.Hand_Control(2, 4));                               //switch over
            Assert.Equal(new[] { false, false }, States(pdu).Take(2));
            Assert.Equal(1, pdu.Hand_Control(1, 1));                               //open
            Assert.Equal(1, pdu.Hand_Control(2, 3));                               //pulse: off, then on
            Assert.Equal(1, pdu.Hand_Control(2, 5));                               //leaves the state
            Assert.Equal(new[] { true, true }, States(pdu).Take(2));
        }

        [Fact]
        public void Get_PVC_Get_Eight_Current_Info()
        {
            API_Class pdu = Login();
            float[] pvc = new float[3];
            float[] current = new float[8];

            Assert.Equal(1, pdu.Socket_Control(Mask(1, 2, 3, 4, 5, 6, 7, 8), true));
            Assert.Equal(1, pdu.Socket_Control(Mask(8), false));
            Assert.True(pdu.Get_PVC(pvc));
            Assert.True(pdu.Get_Eight_Current_Info(current));

            Assert.Equal(new[] { 616f, 220f, 2.8f }, pvc);                         //0.1 + ... + 0.7 A at 220 V
            Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0f }, current);
        }

        [Fact]
        public void Get_PVC_Config_Set_PVC_Info()
        {
            API_Class pdu = Login();
            PVC_Info[] info = new PVC_Info[3];

            info[0] = new PVC_Info { upper = 3000, lower = 100, warin = 2500, port = 3, mode = 1, sec = 5 };
            info[1] = new PVC_Info { upper = 250, lower = 210, warin = 240, port = 4, mode = 2, sec = 6 };
            info[2] = new PVC_Info { upper = 10, lower = 1, warin = 8, port = 5, mode = 1, sec = 7 };
            Assert.Equal(1, pdu.Set_PVC_Info(info));

            PVC_Info[] read = new PVC_Info[3];
            Assert.True(pdu.Get_PVC_Config(read));
            Assert.Equal(info, read);
        }

        [Fact]
        public void Get_Temperature()
        {
            float[] temp = new float[4];

            Assert.True(Login().Get_Temperature(temp));
            Assert.Equal(new[] { 1f, 21.5f, 55f, 70.7f }, temp);                   //connected, C, %, F
        }

        [Fact]
        public void Get_Temperature_Config_Set_Temperature_Info()
        {
            API_Class pdu = Login();
            TEMP_Info temp = new TEMP_Info { mode = 1, temperature_setup_value = 30.5f, huicha = 1.5f, state = 1 };

            Assert.Equal(1, pdu.Set_Temperature_Info(temp));

            TEMP_Info read = new TEMP_Info();
            Assert.True(pdu.Get_Temperature_Config(ref read));
            temp.temperature = 21.5f;                                               //the sensor's
            Assert.Equal(temp, read);

            temp.temperature_setup_value = -5.5f;                                   //below zero, down to -40
            Assert.Equal(1, pdu.Set_Temperature_Info(temp));
            Assert.True(pdu.Get_Temperature_Config(ref read));
            Assert.Equal(temp, read);
        }

        [Fact]
        public void Get_Socket_Config_Set_Socket_Config()
        {
            API_Class pdu = Login();
            Socket_Info[] info = new Socket_Info[8];

            Assert.True(pdu.Get_Socket_Config(info));
            info[6] = new Socket_Info { name = "router", start_delay = 3, shut_delay = 4, restart_delay = 5, action = 1, icoid = 2 };
            Assert.Equal(1, pdu.Set_Socket_Config(info));

            Socket_Info[] read = new Socket_Info[8];
            Assert.True(pdu.Get_Socket_Config(read));
            Assert.Equal(info, read);
        }

        [Fact]
        public void Programmes()
        {
            API_Class pdu = Login();
            Pro_Info[] read = new Pro_Info[10];
            Pro_Info pro = new Pro_Info { name = "night", frequency = 2, action = 0, delay = 30, socket = 4, state = 1, calendar = "2026-12-24 22:00", week = 5 };

            Assert.Equal(1, pdu.Add_Programme(pro));
            Assert.True(pdu.Get_Programme(read));
            Pro_Info added = read.First(p => p.name == "night");
            pro.proID = added.proID;
            Assert.Equal(pro, added);

            pro.name = "morning";
            Assert.Equal(1, pdu.Modify_Programme_Item(pro));
            Assert.True(pdu.Get_Programme(read));
            Assert.Equal("morning", read[pro.proID].name);

            Assert.Equal(1, pdu.Delete_Programme_Item(pro.proID));
            Assert.True(pdu.Get_Programme(read));
            Assert.Equal("", read[pro.proID].name);
        }

        [Fact]
        public void Get_Net_Config_Set_Net_Config()
        {
            API_Class pdu = Login();
            Net_Info net = new Net_Info();

            Assert.True(pdu.Get_Net_Config(ref net));
            Assert.Equal("127.0.0.1", net.ip.TrimEnd('\0'));
            net.name = "rack7";
            net.port_web = 8080;
            Assert.Equal(1, pdu.Set_Net_Config(net));                              //and disconnects

            Net_Info read = new Net_Info();
            Assert.True(Login().Get_Net_Config(ref read));
            Assert.Equal("rack7", read.name.TrimEnd('\0'));
            Assert.Equal(8080, read.port_web);
        }

        [Fact]
        public void Get_History()
        {
            string[] history = new string[12];

            Assert.True(Login().Get_History(history));
            Assert.EndsWith(" admin login", history[0]);                           //newest first
        }

        [Fact]
        public void Get_PDU_Date_Update_Date()
        {
            API_Class pdu = Login();
            string date = "";

            Assert.True(pdu.Update_Date());
            Assert.True(pdu.Get_PDU_Date(ref date));
            Assert.InRange(DateTime.Parse(date.TrimEnd('\0')), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Control_Records()
        {
            API_Class pdu = Login();
            byte pages = 0;
            string[] records = new string[12];

            Assert.Equal(1, pdu.Hand_Control(6, 2));
            Assert.True(pdu.Get_Control_Record_Page_Num(ref pages));
            Assert.True(pages >= 1);
            Assert.True(pdu.Get_Control_Record_Page_Info(1, ref records));
            Assert.EndsWith(" admin socket6 off", records[0]);                     //newest first
        }

        [Fact]
        public void Set_Super_Account()
        {
            API_Class pdu = Login();

            Assert.Equal(1, pdu.Set_Super_Account("admin", "admin", "root", "secret"));
            Assert.True(pdu.Login_Out());
            Login("admin", "admin", 3);
            Assert.Equal(1, Login("root", "secret").Set_Super_Account("root", "secret", "admin", "admin"));
        }

        [Fact]
        public void General_Users()
        {
            API_Class pdu = Login();
            User_Info[] table = new User_Info[8];

            Assert.Equal(1, pdu.Set_General_User_Power(new User_Info { name = "guest", password = "pw", able = 1, port = 5, id = 2 }));
            Assert.Equal(1, pdu.General_Able_Modify(2, 0));
            Assert.Equal(1, pdu.General_Password_Modify("guest", "pw", "pw2"));
            Assert.Equal(1, pdu.Get_General_User_Table(ref table));
            Assert.Equal(new User_Info { name = "guest", password = "pw2", able = 0, port = 5, id = 2 }, table[1]);

            byte port = 0;
            Assert.Equal(2, Open().Login_Send("guest", "pw2", ref port));
            Assert.Equal(5, port);
        }

        [Fact]
        public void PDU_Reset()
        {
            API_Class pdu = Login();
            Socket_Info[] info = new Socket_Info[8];

            Assert.True(pdu.Get_Socket_Config(info));
            info[0].name = "heater";
            Assert.Equal(1, pdu.Set_Socket_Config(info));
            Assert.Equal(1, pdu.PDU_Reset(new[] { true, false, false, false, false, false, false }));
            Assert.True(pdu.Get_Socket_Config(info));
            Assert.Equal("socket1", info[0].name);
        }
    }
}
