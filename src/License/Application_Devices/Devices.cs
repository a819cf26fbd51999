/*
 * A licensed device entry: name, light channel type and an activation flag that starts false.
 */
using GrowLight_SW_Multi.Groups.Config;

namespace GrowLight_SW_Multi.License.Application_Devices
{
    public class Devices
    {
        public string Name { get; set; } = "";
        public LightChannelTypes_t Type { get; set; } 
        public bool Activated { get; set; } = false;

    }
}
