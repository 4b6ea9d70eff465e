/*
 * Value struct for one scheduled plan: its socket, on/off action, delay, timing and repeat count.
 */
namespace API
{
    public struct Pro_Info
    {
        public string name;//计划描述
        public byte frequency;//执行次数
        public byte action;//执行动作 0 关闭  1开启
        public short delay;//延时执行
        public byte socket;//孔 0 -- 7
        public byte state;// 01开关状态
        public byte proID;// 计划ID
        public string calendar;//执行时间
        public byte week;//周期 
    }
}
