/*
 * Value struct with one socket's label, its start, shutdown and restart delays, and its action.
 */
namespace API
{
    public struct Socket_Info
    {
        public string name ;//描述
	    public int start_delay; //启动 延时
	    public int shut_delay;//关闭 延时
	    public int restart_delay;//软重启时间
	    public byte action;//动作
	    public byte icoid;
    }
}
