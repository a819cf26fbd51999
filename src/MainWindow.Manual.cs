using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GrowLight_SW_Multi
{
    /// <summary>
    /// Connecting to lights and the Manual tab.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Subscribes what ConnectNamedElements does not wire; called once by the constructor.
        /// </summary>
        private void Connect_Manual()
        {
        }

        /// <summary>
        /// The packet interface over the interfaces chosen for reaching the lights.
        /// </summary>
        public CommunicationLibrary.Communication.Interface.UniversalAPIpacketInterface MakeNewApi()
        {
            return new CommunicationLibrary.Communication.Interface.UniversalAPIpacketInterface(new System.Collections.Generic.List<CommunicationLibrary.Communication.Interface.ICommInterface>());
        }

        private void cbDeviceSelection_DropDownOpened(object sender, EventArgs e)
        {
        }

        private void cbDeviceSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnConnect_Disconnect_Click(object sender, RoutedEventArgs e)
        {
        }

        private void tabLightControl_visual_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnAutomaticManual_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnMasterManual_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSaveContent_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnLoadContent_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnOnOff_Click(object sender, RoutedEventArgs e)
        {
        }

        private void EventLightGroupMemberItemSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }

    }
}
