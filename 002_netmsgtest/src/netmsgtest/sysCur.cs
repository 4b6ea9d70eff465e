namespace NetMsgTest.mcimsMain
{
    /// <summary>
    /// system helpers of the configure tool
    /// </summary>
    public static class sysCur
    {
        /// <summary>
        /// Split a dotted IPv4 text into its four parts
        /// </summary>
        /// <param name="ip">the IPv4 text</param>
        /// <param name="signErr">1 if the text is a valid IPv4 address (four numbers 0-255), else 0</param>
        /// <returns>the four parts of the address</returns>
        public static string[] StrToIp(string ip, out short signErr)
        {
            string[] parts = ip.Split('.');
            byte value;

            signErr = 0;
            if (parts.Length != 4) { return parts; }                                 //four parts only

            foreach (string part in parts)
            {
                if ((part.Length == 0) || (part.Length > 3)) { return parts; }      //one to three digits
                foreach (char c in part)
                {
                    if ((c < '0') || (c > '9')) { return parts; }                  //digits only
                }
                if (!byte.TryParse(part, out value)) { return parts; }              //0 - 255
            }

            signErr = 1;
            return parts;
        }
    }
}
