/*
 * Value struct holding one user's name, password, permission byte, port and number.
 */
namespace API
{
    public struct User_Info
    {
        public string name;        //用户名
        public string password;      //密码
        public byte able;    //权限
        public byte port;      //通讯端口
        public byte id;      //编号
    }
}
