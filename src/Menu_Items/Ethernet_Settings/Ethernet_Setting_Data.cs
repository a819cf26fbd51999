using System.Collections.Generic;

namespace GrowLight_SW_Multi.Menu_Items.Ethernet_Settings
{
    /// <summary>
    /// This is an ethernet settings data class.
    /// Extendee for List.
    /// </summary>
    public class Ethernet_Setting_Data
    {
        /// <summary>
        /// Data for setting viev, location for create list view.
        /// </summary>
        public List<Ethernet_Setting_Item_Info> Setting_Info { get; set; }
    }


    /// <summary>
    /// This is an setting data class.
    /// Extendee for list view.
    /// Containt the data for row in list view.
    /// </summary>
    public class Ethernet_Setting_Item_Info
    {
        /// <summary>
        /// Name of network adapter.
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// Searching on this adapter is allowed.
        /// </summary>
        public bool Find { get; set; }
    }
}
