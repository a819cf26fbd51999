/*
 * Lists network adapters in a window and saves the chosen names with their find flags into the
 * application settings. Each constructor that takes a language first merges the matching resource
 * dictionary. It then fills Ethernet_Setting_Data with one Ethernet_Setting_Item_Info per entry
 * and copies every entry into lvFindEthernetAddress; the parameterless constructor adds bare
 * address strings instead. The save handler reads back only the item objects, writes them as two
 * string collections kept in step by index, saves the settings and closes the window.
 */
using CommunicationLibrary.Communication.Utils;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Utils.Report;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;

namespace GrowLight_SW_Multi.Menu_Items.Ethernet_Settings
{
    /// <summary>
    /// Interaction logic for Ethernet_Setting_GUI.xaml
    /// </summary>
    public partial class Ethernet_Setting_GUI : Window
    {
        /// <summary>
        /// Holds the entries shown in the list; it stays null under the parameterless constructor,
        /// which adds strings straight to the list.
        /// </summary>
        Ethernet_Setting_Data EthernetData;

        /// <summary>
        /// Shows the local IPv4 addresses as plain strings, with no language dictionary merged.
        /// </summary>
        public Ethernet_Setting_GUI()
        {
            InitializeComponent();

            foreach (var address in NetworkingUtils.GetLocalIPv4())
            {
                lvFindEthernetAddress.Items.Add(address.ToString());
            }
        }

        /// <summary>
        /// Lists each local IPv4 address as an item whose Find flag keeps its default value.
        /// </summary>
        public Ethernet_Setting_GUI(string lang)
        {
            InitializeComponent();

            EthernetData = new Ethernet_Setting_Data();
            EthernetData.Setting_Info = new List<Ethernet_Setting_Item_Info>();

            SetLanguageDictionary(lang);

            foreach (var address in NetworkingUtils.GetLocalIPv4())
            {
                EthernetData.Setting_Info.Add(new Ethernet_Setting_Item_Info()
                {
                    Name = address.ToString(),
                });
            }

            foreach (var item in EthernetData.Setting_Info)
            {
                lvFindEthernetAddress.Items.Add(item);
            }
        }

        /// <summary>
        /// Rebuilds the saved adapter list, then appends the wireless and Ethernet adapters of this
        /// machine that are not saved yet. Null collections are treated as empty.
        /// </summary>
        public Ethernet_Setting_GUI(string lang, StringCollection address, StringCollection find)
        {
            InitializeComponent();

            SetLanguageDictionary(lang);

            if (address == null)
            {
                address = new StringCollection();
            }

            if (find == null)
            {
                find = new StringCollection();
            }

            EthernetData = new Ethernet_Setting_Data();
            EthernetData.Setting_Info = new List<Ethernet_Setting_Item_Info>();

            // Names and flags are paired by index; a flag missing at the end or holding any other
            // text leaves the adapter unsearched. Example: address {A, B} with find
            // {Strings.Searching_On_Adress} gives A found and B not found.
            for (int i = 0; i < address.Count; i++)
            {
                var find_b = Booleans.Not_Find_Adapter;

                if (i < find.Count && find[i] == Strings.Searching_On_Adress)
                {
                    find_b = Booleans.Find_Adapter;
                }

                EthernetData.Setting_Info.Add(new Ethernet_Setting_Item_Info()
                {
                    Name = address[i],
                    Find = find_b,
                });
            }

            NetworkingUtils.GetLocalIPv4();
            foreach (var nIface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Only Wi-Fi and Ethernet interfaces are offered, each named by its Description,
                // which is the value the saved names are compared against.
                if (nIface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || nIface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    // With saved names present, an adapter whose description is already listed is
                    // skipped so it does not appear twice; in the other branch every such adapter
                    // is added.
                    if (address.Count != Int_Numbers.List_has_zero_item)
                    {
                        var saved_b = Booleans.Not_Find_Adapter;
                        for (int i = 0; i < address.Count; i++)
                        {
                            if (address[i] == nIface.Description)
                            {
                                saved_b = Booleans.Find_Adapter;
                                break;
                            }
                        }

                        if (!saved_b)
                        {
                            EthernetData.Setting_Info.Add(new Ethernet_Setting_Item_Info()
                            {
                                Name = nIface.Description,
                            });
                        }
                    }
                    else
                    {
                        EthernetData.Setting_Info.Add(new Ethernet_Setting_Item_Info()
                        {
                            Name = nIface.Description,
                        });
                    }                 
                }
            }

            foreach (var item in EthernetData.Setting_Info)
            {
                lvFindEthernetAddress.Items.Add(item);
            }
        }

        /// <summary>
        /// Unknown language codes fall back to English. Each call adds another merged dictionary,
        /// and WPF lets the one added last win for duplicate keys.
        /// </summary>
        public virtual void SetLanguageDictionary(string lang)
        {
            ResourceDictionary setLg = new ResourceDictionary();
            switch (lang)
            {
                case Enum_String_Languages.en_US:
                    setLg.Source = new Uri("Menu_Items/Ethernet_Settings/Ethernet_Setting_Language_Resources/Ethernet_Setting_Resource_dictionary_en-US.xaml", UriKind.Relative);
                    break;
                case Enum_String_Languages.cs_CZ:
                    setLg.Source = new Uri("Menu_Items/Ethernet_Settings/Ethernet_Setting_Language_Resources/Ethernet_Setting_Resource_dictionary_cs-CZ.xaml", UriKind.Relative);
                    break;
                default:
                    setLg.Source = new Uri("Menu_Items/Ethernet_Settings/Ethernet_Setting_Language_Resources/Ethernet_Setting_Resource_dictionary_en-US.xaml", UriKind.Relative);
                    break;
            }
            this.Resources.MergedDictionaries.Add(setLg);
        }

        /// <summary>
        /// Writes the listed adapters back into the settings, names and find flags in pairs, then
        /// closes the window.
        /// </summary>
        private void btnSaveFind_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Plain address strings (parameterless constructor) are skipped.
                List<Ethernet_Setting_Item_Info> items = lvFindEthernetAddress.Items.OfType<Ethernet_Setting_Item_Info>().ToList();

                // The stored lists are rebuilt from scratch so removed adapters do not stay saved.
                Properties.Settings.Default.Ethernet_Address = new StringCollection();
                Properties.Settings.Default.Ethernet_Address_Find = new StringCollection();
                // Names and flags are added in the same order, so index i of both collections
                // describes one adapter, which is how the loading constructor reads them back.
                foreach (Ethernet_Setting_Item_Info item in items)
                {
                    Properties.Settings.Default.Ethernet_Address.Add(item.Name);
                    Properties.Settings.Default.Ethernet_Address_Find.Add(item.Find.ToString());
                }
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                // A failure is only logged and the window still closes; any settings changed
                // before the failure stay in memory without being saved.
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
            this.Close();
        }

        /// <summary>
        /// Closes without touching the settings.
        /// </summary>
        private void btnCloseFind_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
