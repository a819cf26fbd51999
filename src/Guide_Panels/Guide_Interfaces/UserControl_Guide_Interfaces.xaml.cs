using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using GrowLight_SW_Multi.Constants_Data;


namespace GrowLight_SW_Multi.Guide_Panels.Guide_Interfaces
{
    /// <summary>
    /// This is a user control <c>UserControl_Guide_Interfaces</c> class.
    /// Contain the interface setting <c>Ethernet_Settings</c>.
    /// This <c>UserControl_Guide_Interfaces</c> class is extender of <c>UserControl</c>, in project are definition to user_controls.
    /// </summary>
    public partial class UserControl_Guide_Interfaces : UserControl
    {
        /// <summary>
        /// Location for editaion of network adapters settings.
        /// </summary>
        public Menu_Items.Ethernet_Settings.Ethernet_Setting_Data EthernetData;

        /// <summary>
        /// Constructor <c>UserControl_Guide_Interfaces</c> it create instanc of this class.
        /// </summary>
        public UserControl_Guide_Interfaces()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for create control panel with last saved settings.
        /// </summary>
        /// <param name="lang">Chose language setting.</param>
        /// <param name="address">Saved names of network adapters.</param>
        /// <param name="find">Saved search settings of network adapters.</param>
        public UserControl_Guide_Interfaces(string lang, StringCollection address, StringCollection find)
        {
            InitializeComponent();
            // The language is merged before the list is filled, so the item templates can resolve
            // their texts.
            SetLanguageDictionary(lang);

            // Null collections become empty ones, so the loops below need no null checks.
            if (address == null)
            {
                address = new StringCollection();
            }
            if (find == null)
            {
                find = new StringCollection();
            }

            EthernetData = new Menu_Items.Ethernet_Settings.Ethernet_Setting_Data();
            EthernetData.Setting_Info = new List<Menu_Items.Ethernet_Settings.Ethernet_Setting_Item_Info>();
            // The find collection is read with the same index; an address with no find entry has
            // searching off.
            for (int i = 0; i < address.Count; i++)
            {
                bool findAdapter = Booleans.Not_Find_Adapter;
                // Only an exact match with Strings.Searching_On_Adress turns searching on, and any
                // other value means off.
                if (i < find.Count && find[i] == Strings.Searching_On_Adress)
                {
                    findAdapter = Booleans.Find_Adapter;
                }
                EthernetData.Setting_Info.Add(new Menu_Items.Ethernet_Settings.Ethernet_Setting_Item_Info() { Name = address[i], Find = findAdapter });
            }

            // Finding network adapters.
            CommunicationLibrary.Communication.Utils.NetworkingUtils.GetLocalIPv4();
            // Only Wi-Fi and Ethernet adapters are listed, so loopback, tunnel and other interface
            // types never appear.
            NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface nIface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nIface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                    nIface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    // Saved adapters come first in the list, and a live adapter is added only when
                    // no saved name equals its Description.
                    if (address.Count != Int_Numbers.List_has_zero_item)
                    {
                        bool saved_adapter = Booleans.Not_Find_Adapter;
                        for (int i = 0; i < address.Count; i++)
                        {
                            // The match is exact and case-sensitive on Description, so a renamed
                            // adapter shows up twice: once saved and once live.
                            if (address[i] == nIface.Description)
                            {
                                saved_adapter = Booleans.Find_Adapter;
                                break;
                            }
                        }
                        if (!saved_adapter)
                        {
                            // Newly found adapters are added with Find left false, so searching on
                            // them stays off until the user enables it.
                            EthernetData.Setting_Info.Add(new Menu_Items.Ethernet_Settings.Ethernet_Setting_Item_Info() { Name = nIface.Description });
                        }
                    }
                    else
                    {
                        EthernetData.Setting_Info.Add(new Menu_Items.Ethernet_Settings.Ethernet_Setting_Item_Info() { Name = nIface.Description });
                    }
                }
            }

            // Items are copied into the ListView, so later changes to Setting_Info do not show
            // without another copy.
            foreach (Menu_Items.Ethernet_Settings.Ethernet_Setting_Item_Info item in EthernetData.Setting_Info)
            {
                this.lvFindEthernetAddress.Items.Add(item);
            }
        }


        /// <summary>
        /// Method for set language settings.
        /// </summary>
        /// <param name="lang">Control screen language.</param>
        public virtual void SetLanguageDictionary(string lang)
        {
            ResourceDictionary dict = new ResourceDictionary();

            if (lang != null)
            {
                switch (lang)
                {
                    case Enum_String_Languages.en_US:
                        dict.Source = new Uri("Menu_Items/Ethernet_Settings/Ethernet_Setting_Language_Resources/Ethernet_Setting_Resource_dictionary_en-US.xaml", UriKind.Relative);
                        break;
                    case Enum_String_Languages.cs_CZ:
                        dict.Source = new Uri("Menu_Items/Ethernet_Settings/Ethernet_Setting_Language_Resources/Ethernet_Setting_Resource_dictionary_cs-CZ.xaml", UriKind.Relative);
                        break;

                    default:
                        dict.Source = new Uri("Menu_Items/Ethernet_Settings/Ethernet_Setting_Language_Resources/Ethernet_Setting_Resource_dictionary_en-US.xaml", UriKind.Relative);
                        break;
                }
            }
            else
            {
                dict.Source = new Uri("Menu_Items/Ethernet_Settings/Ethernet_Setting_Language_Resources/Ethernet_Setting_Resource_dictionary_en-US.xaml", UriKind.Relative);
            }
            this.Resources.MergedDictionaries.Add(dict);
        }
    }
}
