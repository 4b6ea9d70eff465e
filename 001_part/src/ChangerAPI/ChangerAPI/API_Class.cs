/*
 * Talks to a controller over one TCP connection using a framed text protocol. Connect opens the
 * socket, Login_Send authenticates and sets the login flag, and every other public command refuses
 * to run until that flag is set. Each command builds a frame laid out as 'S', an opcode byte,
 * key='value' pairs, a checksum byte and 'E'. Check_Set fills in the checksum, the frame goes out
 * on stSend, and Rec_Msg reads one reply into the shared recvBytes buffer and validates it with
 * Check_Num. The caller then either tests the reply for phrases such as OK, No Power or FAIL, or
 * parses it field by field with Get_Info, scaling integer text into floats. Calls must run in the
 * order Connect, Login_Send, commands, then Login_Out or Disconnect, and each reply has to be read
 * before the next command overwrites recvBytes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace API
{
    /// <summary>
    /// provide access function to control
    /// </summary>
    public class API_Class
    {
        #region private fields

        /// <summary>
        /// Every command except Connect, Disconnect and Login_Send checks this first, and returns
        /// false, 0 or -1 without touching the network while it is false. Only a Super or General
        /// login reply sets it. Disconnect, a successful Login_Out and a Login Fail or User Online
        /// reply clear it, and Connect leaves it as it is.
        /// </summary>
        private bool Login_Verify_Flag = false;                                    //the flag of if difine username and password corrrect

        /// <summary>
        /// The one TCP socket that every command uses. Each call sends one frame and then blocks in
        /// Rec_Msg for one reply, so commands run strictly request then reply, and nothing here
        /// serialises callers on different threads. It is null until the first Connect, and each
        /// Connect closes and replaces it.
        /// </summary>
        private Socket stSend;                                                      //control socket

        #endregion

        #region public fields

        /// <summary>
        /// Shared reply buffer. Rec_Msg zeroes and fills it, Check_Num validates it, and Get_Info
        /// and the reply phrase searches read it afterwards. It is public, so callers can inspect
        /// the raw last reply, but the next command overwrites it.
        /// </summary>
        public byte[] recvBytes = new byte[2048];                                   //receive buffer of the feedback messages

        #endregion

        #region API inner method

        /// <summary>
        /// Check if the input include any invalid characters.
        /// </summary>
        /// <param name="Name">string to be verifyed</param>
        /// <returns>if the input include the invalid character then return false.</returns>
        private bool Name_Check(string Name)
        {
            // Accepts 1 to 12 characters that contain neither '=' nor an apostrophe, because
            // values travel as key='value' and either character would end a value or start a key
            // early. The length is measured before any Trim('\0'), so NUL padding counts. For
            // example, a 10-letter name padded with three NULs is 13 characters long and is
            // rejected.
            short i = 0;                                                            //Local variables

            if (string.IsNullOrEmpty(Name)) { return false; }                       //if Enter empty string then return false

            if (Name.Length > 12) { return false; }                                 //if make sure the length of string than we desire then return false

            for (i = 0; i < Name.Length; i++)
            {
                // '\x0027' is the apostrophe that encloses every value in a frame.
                if ((Name[i] == '=') || (Name[i] == '\x0027')) { return false; }    //if check the character is invalid return false
            }

            return true;                                                            //check ok ,return true
        }

        /// <summary>
        ///Gets the message bytes real length
        /// </summary>
        /// <param name="Info">message bytes array</param>
        /// <returns>return getted length</returns>
        private int Get_Length(byte[] Info)
        {
            // Returns one past the last non-zero byte, which is the frame length inside the
            // zero-filled 2048-byte buffer. Example: for a reply S, x, y, sum, E followed by
            // zeros, Index steps back from 2047 to 4 and the result is 5. The scan has no lower
            // bound of its own. Check_Num first requires byte 0 to be 'S', so the loop always
            // stops at index 0 at the latest.
            int Index = Info.Length;

            if (Index == 0) { return 0; }   //if empty array 

            do              //calculate the length ,the end no zero position is the length
            {
                Index--;

            } while (Info[Index] == 0);

            return ++Index;
        }

        /// <summary>
        /// //calculate check sum
        /// </summary>
        /// <param name="Info">message bytes array</param>
        private void Check_Set(byte[] Info)
        {
            // Writes an 8-bit additive checksum into the second-to-last byte. It sums bytes 1
            // through Length-3, which are the opcode and payload, and leaves out the leading 'S',
            // the checksum slot and the trailing 'E'; the byte sum wraps modulo 256. Example: "S
            // E" with opcode 2 in byte 1 sums 2 + 32 (the space at index 2) = 34 into index 3. The
            // exit test is only reached when the array has at least 4 bytes.
            short i = 1;           //Local variables
            byte j = 0;

            while (true)            //calculate the sum from head to tail
            {
                j += Info[i++];

                if (i == (Info.Length - 2)) { break; }
            }

            Info[Info.Length - 2] = j;  //save the sum to the tail
        }

        /// <summary>
        /// Check if the feedback information was valid.
        /// </summary>
        /// <returns>if was valid return treu ,or return false.</returns>
        private bool Check_Num()
        {
            short i;                                        //Local variables
            byte j;

            // A reply passes only when byte 0 is 'S', the last non-zero byte is 'E', and the byte
            // just before that 'E' equals the wrapping sum of bytes 1 through Length-3. This is
            // the same rule Check_Set applies when sending. The 'S' test runs first, so Get_Length
            // is never given an all-zero buffer.
            if ((recvBytes[0] == 'S') && (recvBytes[(Get_Length(recvBytes) - 1)] == 'E'))  //valid the head and tail
            {
                i = 0;  
                j = 0;

                do                                          //calculate the sum
                {
                    // The pre-increment starts the sum at index 1, skipping 'S', and the loop
                    // stops after adding index Length-3. For a 5-byte reply that means indices 1
                    // and 2.
                    j += recvBytes[++i];

                } while (i != (Get_Length(recvBytes) - 3));

                // Index Length-2 is the checksum slot, just before the 'E'.
                if (j == recvBytes[(Get_Length(recvBytes) - 2)]) { return true; }   //check the sum
            }

            return false;           //invalid , return false
        }

        /// <summary>
        /// Receive Feedback Messages
        /// </summary>
        /// <returns>return the received number</returns>
        private int Rec_Msg()
        {
            // Returns the byte count of one validated reply, or 0 for every failure. Failures are
            // a socket that is not connected, a receive timeout or other SocketException, a closed
            // connection, and a frame that fails Check_Num. On a closed connection Receive returns
            // 0 and the zeroed buffer fails the 'S' test. Only one Receive call is made, so the
            // whole reply frame must arrive in it to pass validation.
            int ret = 0;

            if (stSend.Connected)
            {
                Array.Clear(recvBytes, 0, recvBytes.Length);            //clear recieve arrary firstly

                // A receive that runs past the ReceiveTimeout set in Connect surfaces as a
                // SocketException and is reported as 0, like any other socket error.
                try
                {
                    //receive data 
                    ret = stSend.Receive(recvBytes, recvBytes.Length, SocketFlags.None);

                }
                catch (SocketException)
                {
                    return 0;
                }

                // Even when bytes did arrive, a frame that fails the S/E/checksum test is reported
                // as 0, and every caller then skips its parsing.
                if (Check_Num()) { return ret; }
            }

            return 0;
        }

        /// <summary>
        /// Get the value by the flag
        /// </summary>
        /// <param name="Flag">flag that pointed with a string</param>
        /// <returns>return the value by the flag</returns>
        private string Get_Info(string Flag)
        {
            // Finds a key such as "port=" in the last reply and returns the text between the
            // apostrophes after it. The buffer is decoded as ASCII only to locate the key. ASCII
            // turns each byte into exactly one char, so the char index found is also the byte
            // index into recvBytes. The first occurrence wins, which is why keys include their
            // '=': "name1=" cannot match inside "name10='". A missing key or an empty value gives
            // "", and callers that pass it to int.Parse get a FormatException that leaves the
            // public method.
            int Index = 0;
            short i = 0;
            byte[] temp = new byte[80];

            if ((Index = Encoding.ASCII.GetString(recvBytes).IndexOf(Flag, 0)) == -1) { return ""; }  //if can't find the flag return empty string

            // Skips the key and the opening apostrophe. Example: for port='3', IndexOf gives the
            // position of 'p', and adding 5 for "port=" plus 1 lands on '3'.
            Index += Flag.Length + 1;

            //find the value 
            if (recvBytes[Index] == '\x0027') { return ""; }


            // Copies value bytes into the 80-byte temp until the closing apostrophe; if temp
            // overflows, the catch returns "". All of temp is decoded, so the result is the value
            // followed by NUL characters up to 80 chars. That is why string callers Trim('\0').
            // int.Parse accepts trailing NULs, so numeric callers parse the result as it is.
            do
            {
                try
                {
                    temp[i++] = recvBytes[Index++];
                }
                catch
                {
                    return "";
                }

            } while (recvBytes[Index] != '\x0027');

            // The value is decoded as GB2312 even though the key search above used ASCII.
            // Non-ASCII bytes in a value therefore come back as GB2312 characters.
            return Encoding.GetEncoding("GB2312").GetString(temp);                  //return the value
        }

        #endregion

        #region API public method

        #region Connect and Disconnect

        /// <summary>
        /// conncet the control  
        /// </summary>
        /// <param name="IP">the ip address of control</param>
        /// <param name="PORT">the port of control</param>
        /// <param name="Time">the time out setting</param>
        /// <returns>if connect success return true ,or false</returns>
        public bool Connect(string IP, int PORT, int Time)
        {
            // Replaces any earlier socket with a new IPv4 TCP socket and connects synchronously.
            // It returns false for an empty address or a failed connection. IPAddress.Parse
            // accepts only a literal address, not a host name, and the FormatException it throws
            // on bad input is not caught here. Time becomes ReceiveTimeout in milliseconds, so it
            // limits each later Rec_Msg, not the connect itself; 0 means wait indefinitely.
            IPEndPoint hostIEP;

            if (IP.Length == 0) { return false; }                                   //if is empty address return false            

            // The previous connection is closed before a new socket is made, so only one
            // connection is held at a time.
            if (stSend != null) { stSend.Close(); }                                 //close the previous socket

            stSend = new Socket(AddressFamily.InterNetwork,                         //create the socket
                         SocketType.Stream,
                         ProtocolType.Tcp);

            // IPEndpoint capsulates the ip address and port number   
            hostIEP = new IPEndPoint(IPAddress.Parse(IP), PORT);                    //using the ip and port for connect

            try
            {
                stSend.Connect(hostIEP);                                            //connect

            }
            catch (SocketException)
            {
                // After a failed connect, stSend still refers to the closed socket. Later commands
                // fail at Send and turn the exception into their own error code.
                stSend.Close();                                                     //release the failed socket
                return false;
            }

            stSend.ReceiveTimeout = Time;                                               //set the time out

            if (stSend.Connected) { return true; }

            return false;
        }

        /// <summary>
        /// disconnect the control
        /// </summary>
        public void Disconnect()
        {
            // Closes the socket without sending a logout frame and clears the login flag, so every
            // later command returns its not-logged-in value until Connect and Login_Send succeed
            // again. Before the first Connect it only clears the flag, because of the null check.
            // Set_Net_Config also calls it after a successful change.
            if (stSend!=null)
                stSend.Close();

            Login_Verify_Flag = false;
        }

        #endregion

        #region Operation maintain

        /// <summary>
        /// login the control
        /// </summary>
        /// <param name="user">Username</param>
        /// <param name="password">User password</param>
        /// <param name="port">return the port of general user</param>
        /// <returns>1 super user, 2 general user, 3 login fail, 4 user online, 5 already logged in, 0 invalid input, -2 send error, or -1</returns>
        public sbyte Login_Send(string user, string password, ref byte port)
        {
            // Sends opcode 1 with the user and password and maps the reply to a code. The codes
            // are: 1 super login with port forced to 255; 2 general login with port read from the
            // reply's port= value; 3 wrong credentials; 4 user already online. Also: 5 already
            // logged in on this object (nothing is sent); 0 empty or over-12-character input; -2
            // send failure; -1 no valid reply or an unrecognised one. Unlike the account-changing
            // commands, it checks only length, not '=' or apostrophes.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                return (5);
            }

            if ((user.Length == 0) || (password.Length == 0))                       //if Username or password zero length  
            {
                return 0;
            }

            if ((user.Length > 12) || (password.Length > 12))                      //if Username or password length is more than claim
            {
                return 0;
            }

            // The two spaces after 'S' and the two before 'E' are placeholders. Byte 1 is
            // overwritten with the opcode and the byte before 'E' with the checksum. Example: user
            // admin, password 1234 goes out as S, 1, space, user='admin' password='1234', space,
            // sum, E.
            MessageInfo = "S  user='" + user.Trim('\0') + "' password='" + password.Trim('\0') + "'  E";           //String the message
            // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET
            // Core. The checksum position follows the byte count, not the character count.
            sendBytes = Encoding.Default.GetBytes(MessageInfo);                                                      //Convert the message to bytes array

            // The opcode must be written before Check_Set runs, because byte 1 is part of the sum.
            // Every command below follows the same order.
            sendBytes[1] = 1;   //mean that enter this operate first
            Check_Set(sendBytes);               //calculate the check sum and save it

            //send bytes array
            try
            {
                stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
            }
            catch (NullReferenceException)
            {
                // stSend is null until Connect has run, so calling Login_Send first ends here with
                // -2.
                return -2;
            }
            catch (SocketException)
            {
                return -2;
            }
            catch (ObjectDisposedException)
            {
                return -2;
            }

            //receive the back information
            if (Rec_Msg() != 0)
            {
                //Login success                        as super user
                if (Encoding.UTF8.GetString(recvBytes).IndexOf("Super Login Successful", 0) != -1)
                {
                    // A super login reports port 255 without reading any value from the reply.
                    port = 255;
                    Login_Verify_Flag = true;
                    return 1;
                }

                //Login success                        as general user
                if (Encoding.UTF8.GetString(recvBytes).IndexOf("General Login Successful", 0) != -1)
                {
                    Login_Verify_Flag = true;
                    // port='N' is parsed as int and narrowed to byte without a check, so values
                    // above 255 wrap; for example, 260 becomes 4.
                    port = (byte)int.Parse(Get_Info("port="));

                    return 2;
                }

                //Login fail                           Username or password input error
                if (Encoding.UTF8.GetString(recvBytes).IndexOf("Login Fail", 0) != -1)
                {
                    Login_Verify_Flag = false;
                    return 3;
                }

                //Login fail                           User is online
                if (Encoding.UTF8.GetString(recvBytes).IndexOf("User Online", 0) != -1)
                {
                    Login_Verify_Flag = false;
                    return 4;
                }
            }

            // Reached when Rec_Msg returned 0 or the reply matched none of the four phrases. The
            // login flag stays false, because an already-logged-in object returned 5 at the start.
            return -1;
        }

        /// <summary>
        /// logout the control
        /// </summary>
        /// <returns>if success return true ,or false</returns>
        public bool Login_Out()
        {
            // Sends opcode 80 with an empty payload and clears the login flag only when the reply
            // contains OK. Every other outcome, including not being logged in, returns false and
            // leaves the flag as it was. The socket stays open, so Login_Send can run again on the
            // same connection.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                MessageInfo = "S   E";                                      //String the message
                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 80;      //mean that enter this operate first   
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch (Exception)
                {
                    return false;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    //logout success
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1)
                    {
                        Login_Verify_Flag = false;
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Status Get

        /// <summary>
        /// Get all socket status
        /// </summary>
        /// <param name="State">Array saved status (8)</param>
        /// <returns>if success return true ,or false</returns>
        public bool Get_Socket_State(bool[] State)
        {
            // Opcode 2. The reply carries one state character per socket in bytes 1 to 8, right
            // after 'S'. Example: reply bytes S, '1', '0', '1', '1', '0', '0', '0', '0' set State
            // to true, false, true, true, false, false, false, false. State needs at least 8
            // entries, and a byte that is neither '1' nor '0' leaves its entry unchanged.
            int i = 0;
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (State.Length < 8) { return false; }

                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 2;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);                     //send bytes array    
                }
                catch                                                   //if error return false
                {
                    // Any send failure, including a null stSend before Connect, is caught and
                    // reported as false. The read commands below all handle sending the same way.
                    return false;
                }


                //receive the back information
                if (Rec_Msg() != 0)
                {
                    for (i = 1; i < 9; i++)             //find the value that saved from byte 1
                    {
                        if (recvBytes[i] == '1') { State[i - 1] = true; }           //if equal '1' that the socket is on

                        if (recvBytes[i] == '0') { State[i - 1] = false; }          //if equal '0' that the socket is off                    
                    }

                    // A valid reply always returns true, even if some state bytes were neither '0'
                    // nor '1'.
                    return true;
                }
            }

            return false;               //not login return false
        }

        /// <summary>
        /// Get PVC value
        /// </summary>
        /// <param name="PVC">Power(W) Voltage(V) Current(A)</param>
        /// <returns>if get the value success return true ,or return false</returns>
        public bool Get_PVC(float[] PVC)
        {
            // Opcode 3. PVC[0] gets power as sent; PVC[1] and PVC[2] get voltage and current
            // divided by 100, because the reply gives them as integer hundredths. Example:
            // voltage='22150' and current='325' give 221.5 and 3.25. The array needs at least 3
            // slots, and a missing key throws FormatException instead of returning false.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (PVC.Length < 3) { return false; }

                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 3;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    PVC[0] = int.Parse(Get_Info("power="));
                    PVC[1] = (float)((int.Parse(Get_Info("voltage="))) / 100.0);
                    PVC[2] = (float)((int.Parse(Get_Info("current="))) / 100.0);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get PVC config value
        /// </summary>
        /// <param name="Info">array that saved all configs </param>
        /// <returns>if get the info success returtn true ,or return false</returns>
        public bool Get_PVC_Config(PVC_Info[] Info)
        {
            // Opcode 4. Reads three limit sets, with keys prefixed P, V and C, into Info[0],
            // Info[1] and Info[2]. The P limits are taken as plain integers, while the V and C
            // limits are integer hundredths divided by 100, the reverse of the scaling
            // Set_PVC_Info applies. port, mode and sec are copied unscaled, with port and mode
            // narrowed to byte.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (Info.Length < 3) { return false; }

                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 4;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    Info[0].upper = int.Parse(Get_Info("Pupper="));
                    Info[0].lower = int.Parse(Get_Info("Plower="));
                    Info[0].warin = int.Parse(Get_Info("Pwarin="));                                                                       
                    Info[0].port = (byte)int.Parse(Get_Info("Pport=")); 
                    Info[0].mode = (byte)int.Parse(Get_Info("Pmode="));
                    Info[0].sec = int.Parse(Get_Info("Psec="));

                    // Example: Vupper='26000' becomes 260.0 and Vlower='20000' becomes 200.0,
                    // which are the bounds Set_PVC_Info enforces for this set.
                    Info[1].upper = (float)((int.Parse(Get_Info("Vupper="))) / 100.0);
                    Info[1].lower = (float)((int.Parse(Get_Info("Vlower="))) / 100.0);
                    Info[1].warin = (float)((int.Parse(Get_Info("Vwarin="))) / 100.0);                                            
                    Info[1].port = (byte)int.Parse(Get_Info("Vport=")); 
                    Info[1].mode = (byte)int.Parse(Get_Info("Vmode="));
                    Info[1].sec = int.Parse(Get_Info("Vsec="));

                    Info[2].upper = (float)((int.Parse(Get_Info("Cupper="))) / 100.0);
                    Info[2].lower = (float)((int.Parse(Get_Info("Clower="))) / 100.0);
                    Info[2].warin = (float)((int.Parse(Get_Info("Cwarin="))) / 100.0);                    
                    Info[2].port = (byte)int.Parse(Get_Info("Cport="));        
                    Info[2].mode = (byte)int.Parse(Get_Info("Cmode="));
                    Info[2].sec = int.Parse(Get_Info("Csec="));

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get temperature value
        /// </summary>
        /// <param name="TEMP"> Flag(if connect the temp) temperature humidity fahrenheit</param>
        /// <returns>if get the temperate TEMP value success return true ,or return false</returns>
        public bool Get_Temperature(float[] TEMP)
        {
            // Opcode 32. TEMP[0] gets flag= as a number. TEMP[1], TEMP[2] and TEMP[3] get
            // temperature, humidity and fahrenheit, each sent as integer tenths. Example:
            // temperature='235' gives 23.5 and fahrenheit='743' gives 74.3. At least 4 slots are
            // required.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (TEMP.Length < 4) { return false; }

                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 32;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);     //send bytes array
                }
                catch                                                   //if error return false
                {
                    return false;

                }


                //receive the back information
                if (Rec_Msg() != 0)
                {
                    
                    TEMP[0] = int.Parse(Get_Info("flag="));
                    TEMP[1] = (float)((int.Parse(Get_Info("temperature="))) / 10.0);
                    TEMP[2] = (float)((int.Parse(Get_Info("humidity="))) / 10.0);
                    TEMP[3] = (float)((int.Parse(Get_Info("fahrenheit="))) / 10.0);

                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Get temperature control config info
        /// </summary>
        /// <param name="TEMP">temperature control info</param>
        /// <returns>if get the info success returtn true ,or return false</returns>
        public bool Get_Temperature_Config(ref TEMP_Info TEMP)
        {
            // Opcode 33. Copies mode and state unscaled and divides temperature,
            // temperature_setup_value and huicha by 10. TEMP is a ref parameter, so the
            // assignments go to the caller's variable.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 33;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    // The search for "temperature=" cannot match the temperature_setup_value key,
                    // because in that key "temperature" is followed by an underscore, not '='.
                    TEMP.mode = (byte)int.Parse(Get_Info("mode="));
                    TEMP.temperature = (float)((int.Parse(Get_Info("temperature="))) / 10.0);
                    TEMP.temperature_setup_value = (float)((int.Parse(Get_Info("temperature_setup_value="))) / 10.0);
                    TEMP.huicha = (float)((int.Parse(Get_Info("huicha="))) / 10.0);
                    TEMP.state = (byte)int.Parse(Get_Info("state="));

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get all socket config info 
        /// </summary>
        /// <param name="Info">array that saved all configs </param>
        /// <returns>if get the info success returtn true ,or return false</returns>
        public bool Get_Socket_Config(Socket_Info[] Info)
        {
            // Flag holds the reply keys by row (name, sdelay, cdelay, rdelay, action, icoid) and
            // by socket column. Flag[r][i] is field r of socket i+1, which lets the loop below
            // read all eight sockets the same way.
            string MessageInfo;
            byte[] sendBytes;
            string[][] Flag = new string[6][] {
		            new string[8]{"name1=","name2=","name3=","name4=","name5=","name6=","name7=","name8="},
		            new string[8]{"sdelay1=","sdelay2=","sdelay3=","sdelay4=","sdelay5=","sdelay6=","sdelay7=","sdelay8="},
		            new string[8]{"cdelay1=","cdelay2=","cdelay3=","cdelay4=","cdelay5=","cdelay6=","cdelay7=","cdelay8="},
		            new string[8]{"rdelay1=","rdelay2=","rdelay3=","rdelay4=","rdelay5=","rdelay6=","rdelay7=","rdelay8="},
		            new string[8]{"action1=","action2=","action3=","action4=","action5=","action6=","action7=","action8="},
                    new string[8]{"icoid1=","icoid2=","icoid3=","icoid4=","icoid5=","icoid6=","icoid7=","icoid8="}
	            };

            if (Login_Verify_Flag == true)
            {
                // Opcode 5. Info must have room for eight sockets.
                if (Info.Length < 8) { return false; }

                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 5;       //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }


                //receive the back information
                if (Rec_Msg() != 0)
                {
                    // Socket i is read from keys numbered i+1. Delays are parsed as int and
                    // narrowed to ushort, and action and icoid to byte, with no range checks, so
                    // out-of-range numbers wrap.
                    for (int i = 0; i < 8; i++)
                    {
                        Info[i].name = Get_Info(Flag[0][i]).Trim('\0');                     //Get_Info decodes GB2312
                        Info[i].start_delay = (ushort)int.Parse(Get_Info(Flag[1][i]));
                        Info[i].shut_delay = (ushort)int.Parse(Get_Info(Flag[2][i]));
                        Info[i].restart_delay = (ushort)int.Parse(Get_Info(Flag[3][i]));
                        Info[i].action = (byte)int.Parse(Get_Info(Flag[4][i]));
                        Info[i].icoid = (byte)int.Parse(Get_Info(Flag[5][i]));
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get all programme config info 
        /// </summary>
        /// <param name="Info">array that saved all configs </param>
        /// <returns>if get the info success returtn true ,or return false</returns>
        public bool Get_Programme(Pro_Info[] Info)
        {
            // Built like the table in Get_Socket_Config, but for ten programmes with keys numbered
            // 1 to 10. Each programme has nine keys: name, fre, action, delay, socket, state,
            // proID, calendar and week.
            string MessageInfo;
            byte[] sendBytes;
            string[][] Flag = new string[9][] {
		            new string[10]{"name1=","name2=","name3=","name4=","name5=","name6=","name7=","name8=","name9=","name10="},
		            new string[10]{"fre1=","fre2=","fre3=","fre4=","fre5=","fre6=","fre7=","fre8=","fre9=","fre10="},
		            new string[10]{"action1=","action2=","action3=","action4=","action5=","action6=","action7=","action8=","action9=","action10="},
		            new string[10]{"delay1=","delay2=","delay3=","delay4=","delay5=","delay6=","delay7=","delay8=","delay9=","delay10="},
		            new string[10]{"socket1=","socket2=","socket3=","socket4=","socket5=","socket6=","socket7=","socket8=","socket9=","socket10="},
		            new string[10]{"state1=","state2=","state3=","state4=","state5=","state6=","state7=","state8=","state9=","state10="},
		            new string[10]{"proID1=","proID2=","proID3=","proID4=","proID5=","proID6=","proID7=","proID8=","proID9=","proID10="},
		            new string[10]{"calendar1=","calendar2=","calendar3=","calendar4=","calendar5=","calendar6=","calendar7=","calendar8=","calendar9=","calendar10="},
		            new string[10]{"week1=","week2=","week3=","week4=","week5=","week6=","week7=","week8=","week9=","week10="}
	            };

            if (Login_Verify_Flag == true)
            {
                if (Info.Length < 10) { return false; }

                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 6;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }


                //receive the back information
                if (Rec_Msg() != 0)
                {
                    // Opcode 6 and at least ten entries were required above. delay is narrowed to
                    // short and the remaining numbers to byte. calendar stays text and is trimmed
                    // like name. The proID read here is what Modify_Programme_Item sends back as
                    // ProID.
                    for (int i = 0; i < 10; i++)
                    {
                        Info[i].name = Get_Info(Flag[0][i]).Trim('\0');                     //Get_Info decodes GB2312
                        Info[i].frequency = (byte)int.Parse(Get_Info(Flag[1][i]));
                        Info[i].action = (byte)int.Parse(Get_Info(Flag[2][i]));
                        Info[i].delay = (short)int.Parse(Get_Info(Flag[3][i]));
                        Info[i].socket = (byte)int.Parse(Get_Info(Flag[4][i]));
                        Info[i].state = (byte)int.Parse(Get_Info(Flag[5][i]));
                        Info[i].proID = (byte)int.Parse(Get_Info(Flag[6][i]));
                        Info[i].calendar = Get_Info(Flag[7][i]).Trim('\0');                 //Get_Info decodes GB2312
                        Info[i].week = (byte)int.Parse(Get_Info(Flag[8][i]));
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get net info 
        /// </summary>
        /// <param name="Info">net struct info</param>
        /// <returns>if get the info success returtn true ,or return false</returns>
        public bool Get_Net_Config(ref Net_Info Info)
        {
            // Opcode 7. The text fields are stored straight from Get_Info, so each keeps the
            // trailing NUL characters that pad it to 80 characters. Set_Net_Config trims them
            // before sending.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 7;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    Info.name = Get_Info("name=");
                    Info.mac = Get_Info("mac=");
                    Info.ip = Get_Info("ip=");
                    Info.submask = Get_Info("sub=");
                    Info.gateway = Get_Info("gate=");
                    // Both ports are narrowed to short, so numbers above 32767 come out negative;
                    // for example, 40000 becomes -25536.
                    Info.port_local = (short)int.Parse(Get_Info("port_local="));
                    Info.port_web = (short)int.Parse(Get_Info("port_web="));
                    Info.dhcp = (byte)int.Parse(Get_Info("dhcp="));
                    Info.dns = Get_Info("dns=");
                    Info.type = Get_Info("type=");
                    Info.version = Get_Info("version=");
                    Info.hwver = Get_Info("hwver=");
                    Info.hwid = Get_Info("hwid=");
                    Info.date = Get_Info("date=");

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the history records
        /// </summary>
        /// <param name="History">string array that saving history records</param>
        /// <returns>if get success return true ,or return false</returns>
        public bool Get_History(string[] History)
        {
            // Opcode 8. Copies history1 to history12 into History[0] to History[11], trimming NUL
            // padding. History needs at least 12 slots, and a missing entry comes back as an empty
            // string.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (History.Length < 12) { return false; }

                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 8;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }


                //receive the back information
                if (Rec_Msg() != 0)
                {
                    History[0] = Get_Info("history1=").Trim('\0');
                    History[1] = Get_Info("history2=").Trim('\0');
                    History[2] = Get_Info("history3=").Trim('\0');
                    History[3] = Get_Info("history4=").Trim('\0');
                    History[4] = Get_Info("history5=").Trim('\0');
                    History[5] = Get_Info("history6=").Trim('\0');
                    History[6] = Get_Info("history7=").Trim('\0');
                    History[7] = Get_Info("history8=").Trim('\0');
                    History[8] = Get_Info("history9=").Trim('\0');
                    History[9] = Get_Info("history10=").Trim('\0');
                    History[10] = Get_Info("history11=").Trim('\0');
                    History[11] = Get_Info("history12=").Trim('\0');

                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Get date on the web
        /// </summary>
        /// <param name="Date">string that saving the date</param>
        /// <returns>if get success return true ,or return false</returns>
        public bool Get_PDU_Date(ref string Date)
        {
            // Opcode 9. date= is returned untrimmed, so Date carries NUL padding up to 80
            // characters.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 9;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    Date = Get_Info("date=");

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the control record page number
        /// </summary>
        /// <param name="Num">saving number of page</param>
        /// <returns>if get success return true ,or return false</returns>
        public bool Get_Control_Record_Page_Num(ref byte Num)
        {
            // Opcode 34. page='N' is narrowed to byte, the same type as the page number
            // Get_Control_Record_Page_Info takes.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 34;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    Num = (byte)int.Parse(Get_Info("page="));

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the control record page info
        /// </summary>
        /// <param name="Num">the page number want to get</param>
        /// <param name="Control_Record">string that saving the info</param>
        /// <returns>if get success return true ,or return false</returns>
        public bool Get_Control_Record_Page_Info(byte Num, ref string[] Control_Record)
        {
            // Opcode 35, with the requested page number in the payload. This frame ends in "' E"
            // with a single space, and Check_Set overwrites that space with the checksum. Elements
            // are filled in place and the array reference is never replaced.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (Control_Record.Length < 12) { return false; }

                //String the message
                MessageInfo = "S  " + "page='" + Num.ToString() + "' E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 35;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        // Record keys are item0 to item11, zero-based unlike history1 to
                        // history12, so item i goes straight into Control_Record[i].
                        Control_Record[i] = Get_Info("item" + i.ToString() + "=").Trim('\0');
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the eight current info
        /// </summary>
        /// <param name="current">saving the current float[8]</param>
        /// <returns>if get success return true ,or return false</returns>
        public bool Get_Eight_Current_Info(float[] current)
        {
            // Opcode 36. cur1 to cur8 are integer hundredths; for example, cur3='125' puts 1.25
            // into current[2]. At least 8 slots are required.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (current.Length < 8) { return false; }

                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 36;       //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch                                                   //if error return false
                {
                    return false;

                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    current[0] = (float)((int.Parse(Get_Info("cur1="))) / 100.0);
                    current[1] = (float)((int.Parse(Get_Info("cur2="))) / 100.0);
                    current[2] = (float)((int.Parse(Get_Info("cur3="))) / 100.0);
                    current[3] = (float)((int.Parse(Get_Info("cur4="))) / 100.0);
                    current[4] = (float)((int.Parse(Get_Info("cur5="))) / 100.0);
                    current[5] = (float)((int.Parse(Get_Info("cur6="))) / 100.0);
                    current[6] = (float)((int.Parse(Get_Info("cur7="))) / 100.0);
                    current[7] = (float)((int.Parse(Get_Info("cur8="))) / 100.0);

                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Set

        /// <summary>
        /// Control socket
        /// </summary>
        /// <param name="State">the bool array </param>
        /// <param name="Action">true is open ,false is shut</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Socket_Control(bool[] State, bool Action)
        {
            // Opcode 10. Packs the eight flags into one byte, with State[i] as bit i, and sends it
            // with the action. Example: sockets 1, 3 and 8 set gives 1 + 4 + 128 = 133, sent as
            // socket8='133' action='1' when Action is true. Returns 1 on OK, 2 on No Power, 0 if
            // State has fewer than 8 entries, -2 on a send failure or any other reply, and -1 when
            // not logged in.
            byte temp = 0;
            int i = 0;
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (State.Length < 8) { return 0; }

                for (i = 0; i < 8; i++)                         //transform the bool array to a value
                {
                    if (State[i]) { temp |= (byte)(1 << i); }
                }

                // The byte is concatenated as its decimal text, so the device receives the digits
                // 133, not a raw byte.
                MessageInfo = "S  " + "socket8='" + temp + "' action='" + (Action ? "1" : "0") + "' E";   //String the message

                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 10;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }    //control ok

                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 2; }  //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Set PVC info
        /// </summary>
        /// <param name="Info">PVC info array with mode</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Set_PVC_Info(PVC_Info[] Info)
        {
            // Opcode 11. The P, V and C sets are sent from Info[0], Info[1] and Info[2]. V and C
            // values are multiplied by 100 and truncated to short, while P values go out as the
            // float's own text. Example: a V upper of 250.5 is sent as Vupper='25050', and a C
            // upper of 16 as Cupper='1600'; both fit in a short because of the bounds below.
            // Replies map to 1 OK and 2 No Power.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                // One failed bound returns 0 before anything is sent. In all three sets warin must
                // lie strictly between lower and upper. The P upper may be at most 3500, the C
                // upper at most 16, and the V set must stay within 200 to 260.
                if ((Info.Length < 3) ||
                    (Info[2].upper > 16.0) ||
                    (Info[2].lower >= Info[2].upper) ||
                    (Info[2].warin >= Info[2].upper) ||
                    (Info[2].warin <= Info[2].lower) ||
                    (Info[1].upper > 260.0) ||
                    (Info[1].lower < 200.0) ||
                    (Info[1].warin >= Info[1].upper) ||
                    (Info[1].warin <= Info[1].lower) ||
                    (Info[1].lower >= Info[1].upper) ||
                    (Info[0].upper > 3500.0) ||
                    (Info[0].warin >= Info[0].upper) ||
                    (Info[0].warin <= Info[0].lower) ||
                    (Info[0].lower >= Info[0].upper))
                {
                    return 0;
                }

                // Pairs follow each other with no separator after each closing apostrophe, the
                // same layout Get_Info reads from replies.
                MessageInfo = "S  " +
                                  "Pupper='" + Info[0].upper + "'" +
                                  "Plower='" + Info[0].lower + "'" +
                                  "Pwarin='" + Info[0].warin + "'" +
                                  "Pport='" + Info[0].port + "'" +
                                  "Pmode='" + Info[0].mode + "'" +
                                  "Psec='" + Info[0].sec + "'" +                                  
                                  "Vupper='" + (short)(Info[1].upper * 100) + "'" +
                                  "Vlower='" + (short)(Info[1].lower * 100) + "'" +
                                  "Vwarin='" + (short)(Info[1].warin * 100) + "'" +                                  
                                  "Vport='" + Info[1].port + "'" +
                                  "Vmode='" + Info[1].mode + "'" +
                                  "Vsec='" + Info[1].sec + "'" +                                  
                                  "Cupper='" + (short)(Info[2].upper * 100) + "'" +
                                  "Clower='" + (short)(Info[2].lower * 100) + "'" +
                                  "Cwarin='" + (short)(Info[2].warin * 100) + "'" +                                  
                                  "Cport='" + Info[2].port + "'" +
                                  "Cmode='" + Info[2].mode + "'" +
                                  "Csec='" + Info[2].sec + "'" +                                  
                                  "  E";   //String the message

                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 11;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }    //control ok

                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 2; }  //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Set temperature info
        /// </summary>
        /// <param name="TEMP">temperature control info with mode</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Set_Temperature_Info(TEMP_Info TEMP)
        {
            // Opcode 48. The set point and huicha are sent as integer tenths truncated toward
            // zero; for example, 25.5 becomes 255 and -12.35 becomes -123. The measured
            // temperature field is not sent. Replies map to 1 OK and 2 No Power.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                // A mode above 2 is always rejected. For modes 1 and 2 the set point must lie
                // between -40 and 75 and huicha must be positive; mode 0 skips those checks.
                if ((TEMP.mode > 2) ||
                    ((TEMP.mode != 0) &&
                    ((TEMP.temperature_setup_value > 75.0) ||
                    (TEMP.temperature_setup_value < -40.0) ||
                    (TEMP.huicha <= 0))))
                {
                    return 0;
                }

                MessageInfo = "S  " +
                                  "mode='" + TEMP.mode + "'" +
                                  "temperature_setup_value='" + (int)(TEMP.temperature_setup_value * 10.0) + "'" +
                                  "huicha='" + (int)(TEMP.huicha * 10) + "'" +
                                  "state='" + TEMP.state + "'" +                                  
                                  "  E";   //String the message

                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 48;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }    //control ok

                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 2; }  //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Set all socket config info
        /// </summary>
        /// <param name="Info">socket info array with mode</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Set_Socket_Config(Socket_Info[] Info)
        {
            // Opcode 12. Each socket i+1 sends name, sdelay (start_delay), cdelay (shut_delay),
            // rdelay (restart_delay), action and icoid, the same keys Get_Socket_Config reads.
            // Replies map to 1 OK and 2 No Power.
            byte i;
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (Info.Length < 8) { return 0; }

                // All eight names are checked before the frame is built, so one invalid name
                // rejects the whole update with 0.
                for (i = 0; i < 8; i++)
                {
                    //return 0 if check name invalid
                    if (Name_Check(Info[i].name) != true) { return 0; }
                }

                MessageInfo = "S  " +
                                  "name1='" + Info[0].name.Trim('\0') + "'" +
                                  "sdelay1='" + Info[0].start_delay + "'" +
                                  "cdelay1='" + Info[0].shut_delay + "'" +
                                  "rdelay1='" + Info[0].restart_delay + "'" +
                                  "action1='" + Info[0].action + "'" +
                                  "icoid1='" + Info[0].icoid + "'" +
                                  "name2='" + Info[1].name.Trim('\0') + "'" +
                                  "sdelay2='" + Info[1].start_delay + "'" +
                                  "cdelay2='" + Info[1].shut_delay + "'" +
                                  "rdelay2='" + Info[1].restart_delay + "'" +
                                  "action2='" + Info[1].action + "'" +
                                  "icoid2='" + Info[1].icoid + "'" +
                                  "name3='" + Info[2].name.Trim('\0') + "'" +
                                  "sdelay3='" + Info[2].start_delay + "'" +
                                  "cdelay3='" + Info[2].shut_delay + "'" +
                                  "rdelay3='" + Info[2].restart_delay + "'" +
                                  "action3='" + Info[2].action + "'" +
                                  "icoid3='" + Info[2].icoid + "'" +
                                  "name4='" + Info[3].name.Trim('\0') + "'" +
                                  "sdelay4='" + Info[3].start_delay + "'" +
                                  "cdelay4='" + Info[3].shut_delay + "'" +
                                  "rdelay4='" + Info[3].restart_delay + "'" +
                                  "action4='" + Info[3].action + "'" +
                                  "icoid4='" + Info[3].icoid + "'" +
                                  "name5='" + Info[4].name.Trim('\0') + "'" +
                                  "sdelay5='" + Info[4].start_delay + "'" +
                                  "cdelay5='" + Info[4].shut_delay + "'" +
                                  "rdelay5='" + Info[4].restart_delay + "'" +
                                  "action5='" + Info[4].action + "'" +
                                  "icoid5='" + Info[4].icoid + "'" +
                                  "name6='" + Info[5].name.Trim('\0') + "'" +
                                  "sdelay6='" + Info[5].start_delay + "'" +
                                  "cdelay6='" + Info[5].shut_delay + "'" +
                                  "rdelay6='" + Info[5].restart_delay + "'" +
                                  "action6='" + Info[5].action + "'" +
                                  "icoid6='" + Info[5].icoid + "'" +
                                  "name7='" + Info[6].name.Trim('\0') + "'" +
                                  "sdelay7='" + Info[6].start_delay + "'" +
                                  "cdelay7='" + Info[6].shut_delay + "'" +
                                  "rdelay7='" + Info[6].restart_delay + "'" +
                                  "action7='" + Info[6].action + "'" +
                                  "icoid7='" + Info[6].icoid + "'" +
                                  "name8='" + Info[7].name.Trim('\0') + "'" +
                                  "sdelay8='" + Info[7].start_delay + "'" +
                                  "cdelay8='" + Info[7].shut_delay + "'" +
                                  "rdelay8='" + Info[7].restart_delay + "'" +
                                  "action8='" + Info[7].action + "'" +
                                  "icoid8='" + Info[7].icoid + "'" +
                                  "  E";   //String the message

                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 12;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }    //control ok

                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 2; }  //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Set net config info
        /// </summary>
        /// <param name="Info">net info struct with mode</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Set_Net_Config(Net_Info Info)
        {
            // Opcode 13. Sends name, ip, sub, gate, both ports, dhcp and dns with NUL padding
            // trimmed, so values read by Get_Net_Config can be sent back unchanged. mac, type,
            // version, hwver, hwid and date are not sent. No value is checked, and a null string
            // field throws NullReferenceException from Trim before anything is sent.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //String the message
                MessageInfo = "S  " +
                                  "name='" + Info.name.Trim('\0') + "'" +
                                  "ip='" + Info.ip.Trim('\0') + "'" +
                                  "sub='" + Info.submask.Trim('\0') + "'" +
                                  "gate='" + Info.gateway.Trim('\0') + "'" +
                                  "port_local='" + Info.port_local + "'" +
                                  "port_web='" + Info.port_web + "'" +
                                  "dhcp='" + Info.dhcp + "'" +
                                  "dns='" + Info.dns.Trim('\0') + "'" +
                                  "  E";  

                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 13;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    // A successful change ends the session. Disconnect closes the socket and
                    // clears the login flag, so the caller must Connect and Login_Send again
                    // before any other command.
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { Disconnect(); return 1; }    //control ok

                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 2; }            //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Super account password modify
        /// </summary>
        /// <param name="ouser">old user</param>
        /// <param name="opassword">old password</param>
        /// <param name="nuser">new user</param>
        /// <param name="npassword">new password</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Set_Super_Account(string ouser, string opassword, string nuser, string npassword)
        {
            // Opcode 14. All four strings must pass Name_Check. Replies map to 1 for OK, 2 for
            // FAIL and 3 for No Power, tested in that order; anything else gives -2.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //return 0 if check name invalid
                if ((Name_Check(ouser) == false) ||
                    (Name_Check(opassword) == false) ||
                    (Name_Check(nuser) == false) ||
                    (Name_Check(npassword) == false))
                {
                    return 0;
                }

                MessageInfo = "S  " +
                                  "ouser='" + ouser.Trim('\0') + "'" +
                                  "opassword='" + opassword.Trim('\0') + "'" +
                                  "nuser='" + nuser.Trim('\0') + "'" +
                                  "npassword='" + npassword.Trim('\0') + "'" +
                                  "  E";  //String the message

                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 14;      //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }                //control ok
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("FAIL", 0) != -1) { return 2; }              //old user or password input error
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 3; }          //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Add a programe
        /// </summary>
        /// <param name="Info">programme info with mode</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Add_Programme(Pro_Info Info)
        {
            // Opcode 15. Only the name is checked. ProID is always sent as the character '0',
            // whatever Info.proID holds. Replies map to 1 OK, 2 FAIL and 3 No Power.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //return 0 if check name invalid
                if (Name_Check(Info.name) != true) { return 0; }

                //String the message
                MessageInfo = "S  " +
                                  "name='" + Info.name.Trim('\0') + "'" +
                                  "fre='" + Info.frequency + "'" +
                                  "action='" + Info.action + "'" +
                                  "delay='" + Info.delay + "'" +
                                  "socket='" + Info.socket + "'" +
                                  "state='" + Info.state + "'" +
                                  "ProID='" + '0' + "'" +
                                  "calendar='" + Info.calendar.Trim('\0') + "'" +
                                  "week='" + Info.week + "'" +
                                  "  E";  

                sendBytes = Encoding.Default.GetBytes(MessageInfo);                 //Convert the message to bytes array

                sendBytes[1] = 15;      //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }                //control ok
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("FAIL", 0) != -1) { return 2; }              //no enough programme space
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 3; }          //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Delete a programme item
        /// </summary>
        /// <param name="ID">programme id (from 0-9)</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Delete_Programme_Item(byte ID)
        {
            // Opcode 16. Sends the ID as programme_id and maps replies to 1 OK and 2 No Power.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                // IDs of 10 and above are rejected with 0, matching the ten entries Get_Programme
                // reads.
                if (ID >= 10) { return 0; }

                MessageInfo = "S  " + "programme_id='" + ID + "'  E";  //String the message

                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 16;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }    //control ok

                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 2; }  //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Modify a programme
        /// </summary>
        /// <param name="Info">programme info with mode</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Modify_Programme_Item(Pro_Info Info)
        {
            // Opcode 17. The payload is the same as in Add_Programme, except that ProID carries
            // Info.proID, the value Get_Programme reads from the proIDn keys. The key goes out as
            // ProID with a capital P, while replies use proID.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //return 0 if check name invalid
                if (Name_Check(Info.name) != true) { return 0; }

                //String the message
                MessageInfo = "S  " +
                                  "name='" + Info.name.Trim('\0') + "'" +
                                  "fre='" + Info.frequency + "'" +
                                  "action='" + Info.action + "'" +
                                  "delay='" + Info.delay + "'" +
                                  "socket='" + Info.socket + "'" +
                                  "state='" + Info.state + "'" +
                                  "ProID='" + Info.proID + "'" +
                                  "calendar='" + Info.calendar.Trim('\0') + "'" +
                                  "week='" + Info.week + "'" +
                                  "  E";  

                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 17;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }                    //control ok                    
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 2; }              //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Control reset machine
        /// </summary>
        /// <param name="State">bool[7] :socket? programme? PVC? net? user? history? record?( reset? true:false)</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte PDU_Reset(bool[] State)
        {
            // Opcode 18. Converts the first seven flags into '1' or '0' characters and sends them
            // in the order socket, programme, PVC, net, user, history, record. Example: true at
            // index 0 and 5 only sends socket='1' and history='1', with '0' for the rest. Fewer
            // than 7 flags returns 0.
            char[] temp = new char[7];
            byte i = 0;
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (State.Length < 7) { return 0; }

                for (i = 0; i < 7; i++)
                {
                    if (State[i]) { temp[i] = '1'; }
                    else temp[i] = '0';
                }

                //String the message
                MessageInfo = "S  " +
                                   "socket='" + temp[0] + "'" +
                                   "programme='" + temp[1] + "'" +
                                   "PVC='" + temp[2] + "'" +
                                   "net='" + temp[3] + "'" +
                                   "user='" + temp[4] + "'" +
                                   "history='" + temp[5] + "'" +
                                   "record='" + temp[6] + "'" +
                                   "  E";   

                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 18;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    //control ok
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }

                    //account has no power to control
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 2; }

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Set system date
        /// </summary>
        /// <returns>if success return true , or false</returns>
        public bool Update_Date()
        {
            // Opcode 19. Sends the current time as whole seconds since the 1970 epoch and returns
            // true only for an OK reply. "01/01/1970" parses to the same first of January whether
            // the culture reads month first or day first.
            DateTime First_Date;
            TimeSpan xts;
            int second;

            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //Start correcting time
                First_Date = DateTime.Parse("01/01/1970");
                // DateTime.Now and the parsed epoch are both local clock values, so the count
                // follows the local clock and differs from a UTC-based count by the local offset.
                // Example: one day and twelve hours after the epoch gives 129600.
                xts = DateTime.Now - First_Date;
                second = (int)xts.TotalSeconds;

                //String the message
                MessageInfo = "S  " +
                                    "sec='" + second + '\'' +
                                    "  E";   
                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 19;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return false;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return true; }           //control ok

                }
                return false;
            }
            else return false;
        }

        /// <summary>
        /// Hand control
        /// </summary>
        /// <param name="socket">socket Id from 1 to 8</param>
        /// <param name="Flag">0 stop 1 open 2 close 3 pulse 4 switch 5 return</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Hand_Control(byte socket, byte Flag)
        {
            // Opcode 20. Sends socket under the key State and the action number under Flag.
            // Replies map to 1 OK and 2 No Power.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                // Only a Flag above 5 is rejected; socket is not range-checked.
                if ((Flag > 5) || (Flag < 0)) { return 0; }

                //String the message
                MessageInfo = "S  " +
                                   "State='" + socket + "'" +
                                   "Flag='" + Flag + "'" +                                   
                                   "  E";  

                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 20;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }  //control ok

                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 2; }  //account has no power to control

                }

                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// General user change user
        /// </summary>
        /// <param name="ouser">old user</param>
        /// <param name="opassword">old password</param>
        /// <param name="npassword">new password</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte General_Password_Modify(string ouser, string opassword, string npassword)
        {
            // Opcode 21. Checks the three strings with Name_Check and sends the old user, old
            // password and new password. OK gives 1 and FAIL gives 2. There is no No Power branch,
            // so such a reply falls through to -2.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //return 0 if check name invalid
                if (Name_Check(ouser) != true || Name_Check(opassword) != true || Name_Check(npassword) != true) { return 0; }

                //String the message
                MessageInfo = "S  " +
                                  "ouser='" + ouser.Trim('\0') + "'" +
                                  "opassword='" + opassword.Trim('\0') + "'" +
                                  "npassword='" + npassword.Trim('\0') + "'" +
                                  "  E";  

                sendBytes = Encoding.Default.GetBytes(MessageInfo);              //Convert the message to bytes array

                sendBytes[1] = 21;      //mean that enter this operate first
                Check_Set(sendBytes);                                       //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }    //control ok
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("FAIL", 0) != -1) { return 2; }  //old user or password input error

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Gets the general user table
        /// </summary>
        /// <param name="user_buf">user info array with mode</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Get_General_User_Table(ref User_Info[] user_buf)
        {
            // Flag rows hold the name, pass, able and port keys for users 1 to 8.
            string MessageInfo;
            byte[] sendBytes;
            string[][] Flag = new string[4][] {new string[8]{"name1=","name2=","name3=","name4=","name5=","name6=","name7=","name8="},
                                             new string[8 ]{"pass1=","pass2=","pass3=","pass4=","pass5=","pass6=","pass7=","pass8="},
                                             new string[8 ]{"able1=","able2=","able3=","able4=","able5=","able6=","able7=","able8="},
                                             new string[8 ]{"port1=","port2=","port3=","port4=","port5=","port6=","port7=","port8="}
                                            };

            // Opcode 22. At least eight entries are required, and a No Power reply returns 2
            // before any entry is written, leaving user_buf untouched. A valid reply otherwise
            // returns 1 after all eight entries are filled.
            if (Login_Verify_Flag == true)
            {
                if (user_buf.Length < 8) { return 0; }

                //String the message
                MessageInfo = "S   E";
                sendBytes = Encoding.Default.GetBytes(MessageInfo);         //Convert the message to bytes array

                sendBytes[1] = 22;      //mean that enter this operate first
                Check_Set(sendBytes);                                      //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 2; }  //no power ,super user only

                    for (int i = 0; i < 8; i++)
                    {
                        user_buf[i].name = Get_Info(Flag[0][i]).Trim('\0');
                        user_buf[i].password = Get_Info(Flag[1][i]).Trim('\0');
                        user_buf[i].able = (byte)int.Parse(Get_Info(Flag[2][i]));
                        user_buf[i].port = (byte)int.Parse(Get_Info(Flag[3][i]));
                        // id is set from the loop position, giving 1 to 8, not read from the
                        // reply. Set_General_User_Power sends this id back.
                        user_buf[i].id = (byte)(i + 1);
                    }

                    return 1;
                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Sets the general user power
        /// </summary>
        /// <param name="user_buf">user info with mode</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte Set_General_User_Power(User_Info user_buf)
        {
            // Opcode 23. name and password must pass Name_Check, and able must be 0 or 1; id and
            // port are sent unchecked. Replies map to 1 OK, 2 FAIL and 3 No Power.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                //return 0 if check name and password invalid
                if (Name_Check(user_buf.name) != true || Name_Check(user_buf.password) != true || (user_buf.able != 0 && user_buf.able != 1)) { return 0; }

                //String the message
                MessageInfo = "S  " +
                                  "name='" + user_buf.name.Trim('\0') + "'" +
                                  "pass='" + user_buf.password.Trim('\0') + "'" +
                                  "id='" + user_buf.id + "'" +
                                  "able='" + user_buf.able + "'" +
                                  "port='" + user_buf.port + "'" +
                                  "  E";  

                sendBytes = Encoding.Default.GetBytes(MessageInfo);                  //Convert the message to bytes array

                sendBytes[1] = 23;      //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }                //control ok
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("FAIL", 0) != -1) { return 2; }              //add user failed
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 3; }          //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        /// <summary>
        /// Modify the socket able of general user
        /// </summary>
        /// <param name="user">user id</param>
        /// <param name="able">able from 0 to 2</param>
        /// <returns>if success return 1 ,or return -2</returns>
        public sbyte General_Able_Modify(byte user, byte able)
        {
            // Opcode 24. user 0 is rejected, and able must be 0 to 2, a wider range than the 0 or
            // 1 that Set_General_User_Power accepts. Replies map to 1 OK, 2 FAIL and 3 No Power.
            string MessageInfo;
            byte[] sendBytes;

            if (Login_Verify_Flag == true)
            {
                if (user == 0 || able < 0 || able > 2) { return 0; }

                //String the message
                MessageInfo = "S  " +
                                  "user='" + user + "'" +
                                  "able='" + able + "'" +                                  
                                  "  E";  

                sendBytes = Encoding.Default.GetBytes(MessageInfo);                     //Convert the message to bytes array

                sendBytes[1] = 24;      //mean that enter this operate first
                Check_Set(sendBytes);                                               //calculate the check sum and save it

                //send bytes array
                try
                {
                    stSend.Send(sendBytes, sendBytes.Length, SocketFlags.None);
                }
                catch
                {
                    return -2;
                }

                //receive the back information
                if (Rec_Msg() != 0)
                {
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("OK", 0) != -1) { return 1; }                //control ok
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("FAIL", 0) != -1) { return 2; }              //add user failed
                    if (Encoding.UTF8.GetString(recvBytes).IndexOf("No Power", 0) != -1) { return 3; }          //account has no power to control

                }
                return -2;
            }
            else return -1;
        }

        #endregion

        #endregion
    }
}
