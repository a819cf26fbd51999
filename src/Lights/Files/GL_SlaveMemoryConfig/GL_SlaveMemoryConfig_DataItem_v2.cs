/*
 * Per-channel slave memory settings for the version 2 format. They add a maximum channel power to
 * the name, current and PWM limits and initial values held in inherited fields.
 */
namespace GrowLight_SW_Multi.Lights.Files.GL_SlaveMemoryConfig
{
    public class GL_SlaveMemoryConfig_DataItem_v2 : GL_SlaveMemoryConfig_DataItem
    {
        public float MaxChannelPower;


        public GL_SlaveMemoryConfig_DataItem_v2()
        {
            Name = "";
            MaxCurrent_value = 0;
            MaxPWM_value = 0;
            InitialCurrent_value = 0;
            InitialPWM_value = 0;
            MaxChannelPower = 0;
        }

        /// <summary>
        /// The parameters share the inherited fields' names, so each assignment goes through this.
        /// </summary>
        public GL_SlaveMemoryConfig_DataItem_v2(string Name, ushort MaxCurrent_value, ushort MaxPWM_value, ushort InitialCurrent_value, ushort InitialPWM_value, float MaxChannelPower)
        {
            this.Name = Name;
            this.MaxCurrent_value = MaxCurrent_value;
            this.MaxPWM_value = MaxPWM_value;
            this.InitialCurrent_value = InitialCurrent_value;
            this.InitialPWM_value = InitialPWM_value;
            this.MaxChannelPower = MaxChannelPower;
        }
    }

}
