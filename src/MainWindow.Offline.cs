using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GrowLight_SW_Multi
{
    /// <summary>
    /// Offline tab: settings and schedules edited without a light.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Subscribes what ConnectNamedElements does not wire; called once by the constructor.
        /// </summary>
        private void Connect_Offline()
        {
        }

        private void CbNumberOfChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void tabLightControl_visual_off_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnSaveContent_off_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnLoadContent_off_Click(object sender, RoutedEventArgs e)
        {
        }

        private void tabVisualization_off_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnAdd_off_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnRemove_off_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSaveToDisk_off_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnLoadFromDisk_off_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSortList_off_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Channels_List_View_off_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void btnAllChannel_PWM_off_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnAllChannel_DAC_off_Click(object sender, RoutedEventArgs e)
        {
        }

    }
}
