/*
 * Value struct with a temperature reading, its setpoint, mode and state.
 */
namespace API
{
    public struct TEMP_Info
    {
        public byte mode;
        public float temperature;
        public float temperature_setup_value;
        public float huicha;
        public byte state;
    }
}
