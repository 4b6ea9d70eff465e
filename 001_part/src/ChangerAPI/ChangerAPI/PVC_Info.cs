/*
 * Value struct grouping float limits with a port, mode and delay.
 */
namespace API
{
    public struct PVC_Info
    {
        public float upper;//  上限
        public float lower;// 下限
        public float warin;
        public byte port;// 孔
        public byte mode; //模式
        public int sec;// 延时
    }
}
