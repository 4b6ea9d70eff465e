using API;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the ChangerAPI jobs rest on: login results, not logged in, input checks, rights, FAIL answers
    /// </summary>
    public class ChangerRules : PduTest
    {
        public ChangerRules(StandIn device) : base(device) { }

        private static PVC_Info[] Pvc(float currentUpper)
        {
            return new[]
            {
                new PVC_Info { upper = 3000, lower = 100, warin = 2500 },
                new PVC_Info { upper = 250, lower = 210, warin = 240 },
                new PVC_Info { upper = currentUpper, lower = 1, warin = 8 }
            };
        }

        [Fact]
        public void Login_Results()
        {
            byte port = 0;

            Assert.Equal(-2, new API_Class().Login_Send("admin", "admin", ref port));   //not connected
            Assert.Equal(0, Open().Login_Send("", "admin", ref port));
            Assert.Equal(0, Open().Login_Send("admin", "password12345", ref port));    //over 12
            Login("admin", "wrong", 3);

            API_Class pdu = Login();
            Assert.Equal(5, pdu.Login_Send("admin", "admin", ref port));               //already logged in
            Login("admin", "admin", 4);                                                 //online elsewhere
        }

        [Fact]
        public void Not_Logged_In_Returns_Minus1_Or_False()
        {
            API_Class pdu = Open();
            User_Info[] users = new User_Info[8];
            TEMP_Info temp = new TEMP_Info();
            Net_Info net = new Net_Info();
            string text = "";
            string[] records = new string[12];
            byte num = 0;

            Assert.False(pdu.Login_Out());
            Assert.False(pdu.Get_Socket_State(new bool[8]));
            Assert.False(pdu.Get_PVC(new float[3]));
            Assert.False(pdu.Get_Eight_Current_Info(new float[8]));
            Assert.False(pdu.Get_PVC_Config(new PVC_Info[3]));
            Assert.False(pdu.Get_Temperature(new float[4]));
            Assert.False(pdu.Get_Temperature_Config(ref temp));
            Assert.False(pdu.Get_Socket_Config(new Socket_Info[8]));
            Assert.False(pdu.Get_Programme(new Pro_Info[10]));
            Assert.False(pdu.Get_Net_Config(ref net));
            Assert.False(pdu.Get_History(new string[12]));
            Assert.False(pdu.Get_PDU_Date(ref text));
            Assert.False(pdu.Update_Date());
            Assert.False(pdu.Get_Control_Record_Page_Num(ref num));
            Assert.False(pdu.Get_Control_Record_Page_Info(1, ref records));
            Assert.Equal(-1, pdu.Socket_Control(new bool[8], true));
            Assert.Equal(-1, pdu.Hand_Control(1, 1));
            Assert.Equal(-1, pdu.Set_PVC_Info(Pvc(10)));
            Assert.Equal(-1, pdu.Set_Temperature_Info(temp));
            Assert.Equal(-1, pdu.Set_Socket_Config(new Socket_Info[8]));
            Assert.Equal(-1, pdu.Set_Net_Config(net));
            Assert.Equal(-1, pdu.Set_Super_Account("admin", "admin", "a", "b"));
            Assert.Equal(-1, pdu.Add_Programme(new Pro_Info()));
            Assert.Equal(-1, pdu.Modify_Programme_Item(new Pro_Info()));
            Assert.Equal(-1, pdu.Delete_Programme_Item(0));
            Assert.Equal(-1, pdu.PDU_Reset(new bool[7]));
            Assert.Equal(-1, pdu.Get_General_User_Table(ref users));
            Assert.Equal(-1, pdu.Set_General_User_Power(new User_Info()));
            Assert.Equal(-1, pdu.General_Able_Modify(1, 1));
            Assert.Equal(-1, pdu.General_Password_Modify("a", "b", "c"));
        }

        [Fact]
        public void Input_Checks_Return_0()
        {
            API_Class pdu = Login();
            Socket_Info[] sockets = new Socket_Info[8];
            User_Info[] users = new User_Info[7];

            Assert.True(pdu.Get_Socket_Config(sockets));
            sockets[2].name = "a=b";

            Assert.Equal(0, pdu.Socket_Control(new bool[7], true));
            Assert.Equal(0, pdu.Hand_Control(1, 6));
            Assert.Equal(0, pdu.Set_PVC_Info(Pvc(16.5f)));                          //current over 16 A
            Assert.Equal(0, pdu.Set_Temperature_Info(new TEMP_Info { mode = 3 }));
            Assert.Equal(0, pdu.Set_Temperature_Info(new TEMP_Info { mode = 1, temperature_setup_value = 80, huicha = 1 }));
            Assert.Equal(0, pdu.Set_Socket_Config(sockets));                        //'=' in a name
            Assert.Equal(0, pdu.Set_Super_Account("admin", "admin", "", "x"));
            Assert.Equal(0, pdu.Add_Programme(new Pro_Info { name = "a'b", calendar = "" }));
            Assert.Equal(0, pdu.Modify_Programme_Item(new Pro_Info { name = "thirteen char", calendar = "" }));
            Assert.Equal(0, pdu.Delete_Programme_Item(10));
            Assert.Equal(0, pdu.PDU_Reset(new bool[6]));
            Assert.Equal(0, pdu.Get_General_User_Table(ref users));
            Assert.Equal(0, pdu.Set_General_User_Power(new User_Info { name = "u", password = "p", able = 2, id = 1 }));
            Assert.Equal(0, pdu.General_Able_Modify(0, 1));
            Assert.Equal(0, pdu.General_Able_Modify(1, 3));
            Assert.Equal(0, pdu.General_Password_Modify("u", "", "p"));
        }

        [Fact]
        public void General_User_Rights()
        {
            API_Class super = Login();
            Assert.Equal(1, super.Set_General_User_Power(new User_Info { name = "op", password = "pw", able = 1, port = 0x03, id = 3 }));

            API_Class op = Login("op", "pw", 2);
            User_Info[] users = new User_Info[8];
            Assert.Equal(1, op.Hand_Control(2, 2));                                //inside the mask
            Assert.Equal(1, op.Socket_Control(new[] { true, true, false, false, false, false, false, false }, true));
            Assert.Equal(2, op.Hand_Control(3, 2));                                //outside the mask
            Assert.Equal(2, op.Socket_Control(new[] { true, false, true, false, false, false, false, false }, false));
            Assert.Equal(2, op.Set_PVC_Info(Pvc(10)));
            Assert.Equal(3, op.Set_Super_Account("admin", "admin", "op", "op"));
            Assert.Equal(2, op.PDU_Reset(new bool[7]));
            Assert.Equal(2, op.Get_General_User_Table(ref users));
            Assert.Equal(1, op.General_Password_Modify("op", "pw", "pw"));          //his own

            Assert.Equal(1, super.General_Able_Modify(3, 0));
            Assert.Equal(2, op.Hand_Control(1, 2));                                //able 0
        }

        [Fact]
        public void Fail_Answers()
        {
            API_Class pdu = Login();
            Pro_Info pro = new Pro_Info { name = "p", calendar = "" };

            Assert.Equal(2, pdu.Set_Super_Account("admin", "wrong", "x", "y"));
            Assert.Equal(2, pdu.General_Password_Modify("nobody", "pw", "pw2"));
            Assert.Equal(2, pdu.Set_General_User_Power(new User_Info { name = "u", password = "p", able = 1, id = 9 }));
            Assert.Equal(2, pdu.General_Able_Modify(9, 1));
            for (int i = 0; i < 10; i++) { Assert.Equal(1, pdu.Add_Programme(pro)); }
            Assert.Equal(2, pdu.Add_Programme(pro));                                //no free slot
        }
    }
}
