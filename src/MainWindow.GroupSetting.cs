using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GrowLight_SW_Multi
{
    /// <summary>
    /// Group setting tab, group files, and groups restored at start.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Subscribes what ConnectNamedElements does not wire; called once by the constructor.
        /// </summary>
        private void Connect_GroupSetting()
        {
        }

        /// <summary>
        /// Restores the groups of the saved configuration at start in multi mode.
        /// </summary>
        private void RestoreGroups()
        {
        }

        private void btnFindNotConnectDevices_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnCreateGroup_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnRemoveGroup_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSaveGroups_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnLoadGroup_Click(object sender, RoutedEventArgs e)
        {
        }

        private void lvAllDevices_Drop(object sender, DragEventArgs e)
        {
        }

        private void lvAllDevices_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void lvAllDevices_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void lvAllDevices_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

    }
}
