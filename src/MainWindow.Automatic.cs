using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GrowLight_SW_Multi
{
    /// <summary>
    /// Automatic tab: daily schedules on disk and on the lights.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Subscribes what ConnectNamedElements does not wire; called once by the constructor.
        /// </summary>
        private void Connect_Automatic()
        {
        }

        private void lvGroupsFile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void fileTreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void tabVisualization_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSaveToMaster_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnLoadFromMaster_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSaveToDisk_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnLoadFromDisk_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSortList_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cbLightsSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void Channels_List_View_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void btnAllChannel_PWM_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnAllChannel_DAC_Click(object sender, RoutedEventArgs e)
        {
        }

    }
}
