// Stand-in for the PDU device: not the real firmware. Its state, held in memory, and the answer to
// each command of ChangerAPI's API_Class, made from that state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PduStandIn
{
    /// <summary>
    /// who is logged in on one connection
    /// </summary>
    class Session
    {
        public bool Logged;                                                         //logged in
        public int Slot;                                                            //-1 super account, 0 - 7 general user
    }

    class Socket_Setting
    {
        public bool On;
        public string Name;
        public int Start_Delay, Shut_Delay, Restart_Delay, Action, Icoid;
    }

    class Programme
    {
        public string Name = "", Calendar = "";                                    //empty name: a free slot
        public int Fre, Action, Delay, Socket, State, Week;
    }

    class General_User
    {
        public string Name = "", Password = "";                                    //empty name: a free slot
        public int Able, Port;
    }

    class Device
    {
        #region state

        public const string Version = "1.02.07";                                   //7 characters, as NetMsgTest reads it
        public string Default_User = "admin", Default_Password = "admin", Default_Name = "PDU";
        public string Mac = "00.1A.2B.3C.4D.5E";
        public double[] Loads = { 0.5 };                                            //amps each socket draws while on
        public double Temperature = 25.0, Humidity = 40.0;                          //sensor values

        private string ip_default;
        private int port_default;
        private readonly List<Session> sessions = new List<Session>();

        private string user, password;                                              //super account
        private readonly General_User[] users = new General_User[8];
        private readonly Socket_Setting[] sockets = new Socket_Setting[8];
        private readonly Programme[] programmes = new Programme[10];
        private static readonly string[] Pvc_Keys = { "upper", "lower", "warin", "port", "mode", "sec" };
        private int[] pvc;                                                          //P V C: upper lower warin port mode sec (V, C x100)
        private int temp_mode, temp_setup = 300, temp_huicha = 20, temp_state;     //temperature control (x10)
        public string Name, Ip, Sub, Gate, Dns;                                     //net settings
        public int Port_Local, Port_Web, Dhcp;
        private long clock_offset;                                                  //held clock less this machine's, seconds
        private readonly List<string> history = new List<string>();                 //newest first
        private readonly List<string> records = new List<string>();                 //newest first

        #endregion

        #region defaults

        public void Start(string ip, int port)
        {
            ip_default = ip;
            port_default = port;
            Reset_Socket();
            Reset_Programme();
            Reset_PVC();
            Reset_Net();
            Reset_User();
        }

        private void Reset_Socket()
        {
            for (int i = 0; i < 8; i++)
            {
                sockets[i] = new Socket_Setting { On = true, Name = "socket" + (i + 1) };
            }
        }

        private void Reset_Programme()
        {
            for (int i = 0; i < 10; i++) { programmes[i] = new Programme(); }
        }

        private void Reset_PVC()
        {
            pvc = new int[] { 3500, 0, 3000, 255, 0, 0,  26000, 20000, 25000, 255, 0, 0,  1600, 0, 1200, 255, 0, 0 };
        }

        private void Reset_Net()
        {
            string[] parts = ip_default.Split('.');

            Name = Default_Name;
            Ip = ip_default;
            Sub = "255.255.255.0";
            Gate = parts[0] + "." + parts[1] + "." + parts[2] + ".1";
            Dns = Gate;
            Port_Local = port_default;
            Port_Web = 80;
            Dhcp = 0;
        }

        private void Reset_User()
        {
            user = Default_User;
            password = Default_Password;
            for (int i = 0; i < 8; i++) { users[i] = new General_User(); }
        }

        #endregion

        #region readings

        private int Current(int socket)                                             //x100 amps
        {
            double load = Loads[Math.Min(socket, Loads.Length - 1)];
            return sockets[socket].On ? (int)Math.Round(load * 100) : 0;
        }

        private DateTime Clock()
        {
            return DateTime.UtcNow.AddSeconds(clock_offset);
        }

        #endregion

        public void End_Session(Session session)
        {
            lock (this)
            {
                if (session.Logged) { Log(session, "disconnect"); }
                session.Logged = false;
                sessions.Remove(session);
            }
        }

        /// <summary>
        /// Answer one command
        /// </summary>
        /// <param name="session">the connection's session</param>
        /// <param name="command">the command byte</param>
        /// <param name="text">the key='value' pairs</param>
        /// <returns>the reply text</returns>
        public string Handle(Session session, byte command, string text)
        {
            Dictionary<string, string> pairs = new Dictionary<string, string>();

            foreach (Match m in Regex.Matches(text, @"(\w+)='([^']*)'")) { pairs[m.Groups[1].Value] = m.Groups[2].Value; }

            lock (this)
            {
                try
                {
                    if (command == 1) { return Login(session, pairs["user"], pairs["password"]); }
                    if (!session.Logged) { return "No Power"; }                     //no session
                    if (command == 80)
                    {
                        Log(session, "logout");
                        session.Logged = false;
                        sessions.Remove(session);
                        return "OK";
                    }
                    if ((session.Slot >= 0) && Super_Only(command)) { return "No Power"; }
                    return Command(session, command, pairs);
                }
                catch (Exception ex)                                                //a key missing or a number malformed
                {
                    ex.ToString();
                    return "FAIL";
                }
            }
        }

        private static bool Super_Only(byte command)
        {
            return ((command >= 11) && (command <= 19)) || ((command >= 22) && (command <= 24)) || (command == 48);
        }

        private string Login(Session session, string name, string pass)
        {
            int slot = -2;

            if ((name == user) && (pass == password)) { slot = -1; }
            for (int i = 0; (slot == -2) && (i < 8); i++)
            {
                if ((users[i].Name.Length > 0) && (name == users[i].Name) && (pass == users[i].Password)) { slot = i; }
            }
            if (slot == -2) { return "Login Fail"; }
            if (sessions.Any(s => (s != session) && (s.Slot == slot))) { return "User Online"; }

            session.Logged = true;
            session.Slot = slot;
            if (!sessions.Contains(session)) { sessions.Add(session); }
            Log(session, "login");
            return (slot == -1) ? "Super Login Successful" : "General Login Successful port='" + users[slot].Port + "'";
        }

        private string User_Name(Session session)
        {
            return (session.Slot == -1) ? user : users[session.Slot].Name;
        }

        private void Log(Session session, string what)                              //the last 12 events
        {
            history.Insert(0, Clock().ToString("yyyy-MM-dd HH:mm:ss") + " " + User_Name(session) + " " + what);
            if (history.Count > 12) { history.RemoveAt(12); }
        }

        private void Switch(Session session, int socket, bool on, string what)     //one control record a switch
        {
            sockets[socket].On = on;
            records.Insert(0, Clock().ToString("yyyy-MM-dd HH:mm:ss") + " " + User_Name(session) + " socket" + (socket + 1) + " " + what);
            if (records.Count > 12 * 255) { records.RemoveAt(records.Count - 1); }
        }

        private bool May_Switch(Session session, int mask)
        {
            return (session.Slot == -1) || ((users[session.Slot].Able != 0) && ((mask & ~users[session.Slot].Port) == 0));
        }

        private string Command(Session session, byte command, Dictionary<string, string> p)
        {
            StringBuilder reply = new StringBuilder();
            int i;

            switch (command)
            {
                case 2:                                                             //socket states: bytes 1 - 8
                    foreach (Socket_Setting s in sockets) { reply.Append(s.On ? '1' : '0'); }
                    return reply.ToString();

                case 3:                                                             //power voltage current
                    int current = Enumerable.Range(0, 8).Sum(Current);
                    return "power='" + (int)Math.Round(220.0 * current / 100) + "'voltage='22000'current='" + current + "'";

                case 36:                                                            //eight currents
                    for (i = 0; i < 8; i++) { reply.Append("cur" + (i + 1) + "='" + Current(i) + "'"); }
                    return reply.ToString();

                case 4:                                                             //PVC thresholds
                    for (i = 0; i < 18; i++) { reply.Append("PVC"[i / 6] + Pvc_Keys[i % 6] + "='" + pvc[i] + "'"); }
                    return reply.ToString();

                case 11:
                    for (i = 0; i < 18; i++)
                    {
                        pvc[i] = (int)Math.Round(double.Parse(p["PVC"[i / 6] + Pvc_Keys[i % 6]], CultureInfo.InvariantCulture));
                    }
                    Log(session, "set PVC");
                    return "OK";

                case 32:                                                            //temperature, x10
                    return "flag='1'temperature='" + (int)Math.Round(Temperature * 10) + "'humidity='" + (int)Math.Round(Humidity * 10) +
                           "'fahrenheit='" + (int)Math.Round((Temperature * 9 / 5 + 32) * 10) + "'";

                case 33:
                    return "mode='" + temp_mode + "'temperature='" + (int)Math.Round(Temperature * 10) + "'temperature_setup_value='" + temp_setup +
                           "'huicha='" + temp_huicha + "'state='" + temp_state + "'";

                case 48:
                    temp_mode = int.Parse(p["mode"]);
                    temp_setup = int.Parse(p["temperature_setup_value"]);
                    temp_huicha = int.Parse(p["huicha"]);
                    temp_state = int.Parse(p["state"]);
                    Log(session, "set temperature");
                    return "OK";

                case 5:                                                             //socket settings
                    for (i = 0; i < 8; i++)
                    {
                        Socket_Setting s = sockets[i];
                        string n = (i + 1).ToString();
                        reply.Append("name" + n + "='" + s.Name + "'sdelay" + n + "='" + s.Start_Delay + "'cdelay" + n + "='" + s.Shut_Delay +
                                     "'rdelay" + n + "='" + s.Restart_Delay + "'action" + n + "='" + s.Action + "'icoid" + n + "='" + s.Icoid + "'");
                    }
                    return reply.ToString();

                case 12:
                    for (i = 0; i < 8; i++)
                    {
                        Socket_Setting s = sockets[i];
                        string n = (i + 1).ToString();
                        s.Name = p["name" + n];
                        s.Start_Delay = int.Parse(p["sdelay" + n]);
                        s.Shut_Delay = int.Parse(p["cdelay" + n]);
                        s.Restart_Delay = int.Parse(p["rdelay" + n]);
                        s.Action = int.Parse(p["action" + n]);
                        s.Icoid = int.Parse(p["icoid" + n]);
                    }
                    Log(session, "set sockets");
                    return "OK";

                case 10:                                                            //switch the sockets of a mask
                    int mask = int.Parse(p["socket8"]);
                    bool on = p["action"] == "1";
                    if (!May_Switch(session, mask)) { return "No Power"; }
                    for (i = 0; i < 8; i++)
                    {
                        if ((mask & (1 << i)) != 0) { Switch(session, i, on, on ? "on" : "off"); }
                    }
                    return "OK";

                case 20:                                                            //hand control of one socket 1 - 8
                    int socket = int.Parse(p["State"]) - 1;
                    int flag = int.Parse(p["Flag"]);
                    if ((socket < 0) || (socket > 7)) { return "FAIL"; }
                    if (!May_Switch(session, 1 << socket)) { return "No Power"; }
                    if (flag == 1) { Switch(session, socket, true, "on"); }
                    if (flag == 2) { Switch(session, socket, false, "off"); }
                    if (flag == 3) { Switch(session, socket, false, "pulse off"); Switch(session, socket, true, "pulse on"); }
                    if (flag == 4) { Switch(session, socket, !sockets[socket].On, sockets[socket].On ? "off" : "on"); }
                    return "OK";

                case 6:                                                             //programmes, proID 0 - 9
                    for (i = 0; i < 10; i++)
                    {
                        Programme g = programmes[i];
                        string n = (i + 1).ToString();
                        reply.Append("name" + n + "='" + g.Name + "'fre" + n + "='" + g.Fre + "'action" + n + "='" + g.Action + "'delay" + n + "='" + g.Delay +
                                     "'socket" + n + "='" + g.Socket + "'state" + n + "='" + g.State + "'proID" + n + "='" + i + "'calendar" + n + "='" + g.Calendar +
                                     "'week" + n + "='" + g.Week + "'");
                    }
                    return reply.ToString();

                case 15:                                                            //add: the first free slot
                    i = Array.FindIndex(programmes, g => g.Name.Length == 0);
                    if (i < 0) { return "FAIL"; }
                    return Programme_Set(session, i, p, "add programme");

                case 17:
                    i = int.Parse(p["ProID"]);
                    if (i >= 10) { return "FAIL"; }
                    return Programme_Set(session, i, p, "modify programme");

                case 16:
                    i = int.Parse(p["programme_id"]);
                    if (i >= 10) { return "FAIL"; }
                    programmes[i] = new Programme();
                    Log(session, "delete programme");
                    return "OK";

                case 7:                                                             //net settings
                    return "name='" + Name + "'mac='" + Mac + "'ip='" + Ip + "'sub='" + Sub + "'gate='" + Gate + "'port_local='" + Port_Local +
                           "'port_web='" + Port_Web + "'dhcp='" + Dhcp + "'dns='" + Dns + "'type='PDU-8'version='" + Version + "'hwver='1.0'hwid='" +
                           Mac.Replace(".", "") + "'date='2026-01-01'";

                case 13:
                    Name = p["name"];
                    Ip = p["ip"];
                    Sub = p["sub"];
                    Gate = p["gate"];
                    Port_Local = int.Parse(p["port_local"]);
                    Port_Web = int.Parse(p["port_web"]);
                    Dhcp = int.Parse(p["dhcp"]);
                    Dns = p["dns"];
                    Log(session, "set net");
                    session.Logged = false;                                         //the network restarts: the session ends
                    sessions.Remove(session);
                    return "OK";

                case 8:                                                             //history1 - 12
                    for (i = 0; i < history.Count; i++) { reply.Append("history" + (i + 1) + "='" + history[i] + "'"); }
                    return reply.ToString();

                case 9:                                                             //the held clock
                    return "date='" + Clock().ToString("yyyy-MM-dd HH:mm:ss") + "'";

                case 19:
                    clock_offset = long.Parse(p["sec"]) - (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                    Log(session, "update date");
                    return "OK";

                case 34:                                                            //control records, 12 a page
                    return "page='" + (records.Count + 11) / 12 + "'";

                case 35:                                                            //page 1 - page count, item0 - item11
                    int first = (int.Parse(p["page"]) - 1) * 12;
                    for (i = 0; (i < 12) && (first >= 0) && (first + i < records.Count); i++) { reply.Append("item" + i + "='" + records[first + i] + "'"); }
                    return reply.Length > 0 ? reply.ToString() : "page='" + p["page"] + "'";

                case 14:                                                            //super account
                    if ((p["ouser"] != user) || (p["opassword"] != password)) { return "FAIL"; }
                    user = p["nuser"];
                    password = p["npassword"];
                    Log(session, "set super account");
                    return "OK";

                case 18:                                                            //reset the parts flagged '1'
                    if (p["socket"] == "1") { Reset_Socket(); }
                    if (p["programme"] == "1") { Reset_Programme(); }
                    if (p["PVC"] == "1") { Reset_PVC(); }
                    if (p["net"] == "1") { Reset_Net(); }
                    if (p["user"] == "1") { Reset_User(); }
                    if (p["history"] == "1") { history.Clear(); }
                    if (p["record"] == "1") { records.Clear(); }
                    Log(session, "reset");
                    return "OK";

                case 21:                                                            //general user password
                    General_User u = users.FirstOrDefault(x => (x.Name.Length > 0) && (x.Name == p["ouser"]) && (x.Password == p["opassword"]));
                    if (u == null) { return "FAIL"; }
                    u.Password = p["npassword"];
                    Log(session, "set password");
                    return "OK";

                case 22:                                                            //general user table
                    for (i = 0; i < 8; i++)
                    {
                        string n = (i + 1).ToString();
                        reply.Append("name" + n + "='" + users[i].Name + "'pass" + n + "='" + users[i].Password + "'able" + n + "='" + users[i].Able +
                                     "'port" + n + "='" + users[i].Port + "'");
                    }
                    return reply.ToString();

                case 23:                                                            //fill general user slot id 1 - 8
                    i = int.Parse(p["id"]) - 1;
                    if ((i < 0) || (i > 7)) { return "FAIL"; }
                    users[i] = new General_User { Name = p["name"], Password = p["pass"], Able = int.Parse(p["able"]), Port = int.Parse(p["port"]) };
                    Log(session, "set user" + (i + 1));
                    return "OK";

                case 24:
                    i = int.Parse(p["user"]) - 1;
                    if ((i < 0) || (i > 7)) { return "FAIL"; }
                    users[i].Able = int.Parse(p["able"]);
                    Log(session, "set able" + (i + 1));
                    return "OK";
            }

            return "FAIL";                                                          //unknown command
        }

        private string Programme_Set(Session session, int slot, Dictionary<string, string> p, string what)
        {
            programmes[slot] = new Programme
            {
                Name = p["name"], Fre = int.Parse(p["fre"]), Action = int.Parse(p["action"]), Delay = int.Parse(p["delay"]),
                Socket = int.Parse(p["socket"]), State = int.Parse(p["state"]), Calendar = p["calendar"], Week = int.Parse(p["week"])
            };
            Log(session, what);
            return "OK";
        }
    }
}
