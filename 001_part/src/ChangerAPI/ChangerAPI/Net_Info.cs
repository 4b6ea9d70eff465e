/*
 * Carries a device's network settings and identity as a copied-by-value struct.
 */
namespace API
{
    public struct Net_Info
    {
        public string name;//设备名称
        public string mac;//MAC
        public string ip;//IP
        public string submask;// 子网掩码
        public string gateway;//网关
        /// <summary>
        /// Signed short, so only ports up to 32767 stay positive here.
        /// </summary>
        public short port_local;//服务端口
        public short port_web;//WEB端口
        public byte dhcp;//dhcp
        public string dns;//DNS服务器
        public string type;// 產品型號
        public string version;// 軟體版本
        public string hwver;// 硬体版本
        public string hwid;// 硬件ID
        public string date;// 出厂日期
    }
}
