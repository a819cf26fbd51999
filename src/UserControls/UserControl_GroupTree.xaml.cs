/*
 * Hosts a tree of light groups, each with slave lights, and lets the user rename, delete and
 * retype a group in place. Edit mode starts from F2, a click on an already selected header, or the
 * context menu's edit item. It ends on Return, Escape, a selection change or lost focus; lost
 * focus validates the new name. Renames and deletes raise ValueChanged for listeners. Delete
 * renumbers every group so that GroupNumber equals its position in the tree.
 * Refresh_Expand_GroupTreeView depends on that numbering when it redraws the tree and restores
 * expanded and selected groups.
 */
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Utils.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace GrowLight_SW_Multi.UserControls
{
    public partial class UserControl_GroupTree : UserControl, INotifyPropertyChanged
    {
        private bool isInEditMode;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised with "Focus" after an accepted rename and with "Delete" after a group is removed.
        /// </summary>
        public event PropertyChangedEventHandler ValueChanged;
        private string headerName = "";
        /// <summary>
        /// Header text captured when the edit box appears; Escape and a rejected rename restore it.
        /// </summary>
        private string oldText;
        /// <summary>
        /// Group numbers of expanded groups, captured before a refresh so they can be expanded
        /// again afterwards.
        /// </summary>
        private List<int> expandGroupTreeIndex = new List<int>();
        /// <summary>
        /// Group number of the selected group captured before a refresh, or -1 when none is
        /// selected.
        /// </summary>
        private int treeGroupSelected = -1;

        public UserControl_GroupTree()
        {
            this.InitializeComponent();
        }
        #region PUBLIC_FIELDS

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value does not change.
        /// </summary>
        public bool IsInEditMode
        {
            set
            {
                isInEditMode = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsInEditMode"));
            }
            get
            {
                return isInEditMode;
            }

        }
        #endregion
        #region EVENTS

        /// <summary>
        /// Runs when the edit box is shown. Focusing it and selecting all lets typing replace the
        /// name at once; the text is saved first for Escape and validation.
        /// </summary>
        private void editableTextBoxHeader_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb.IsVisible)
            {
                tb.Focus();
                tb.SelectAll();
                oldText = tb.Text;
            }
        }

        /// <summary>
        /// Return keeps the typed text; Escape puts back oldText before leaving edit mode.
        /// </summary>
        private void editableTextBoxHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                IsInEditMode = false;
            }

            if (e.Key == Key.Escape)
            {
                TextBox tb = sender as TextBox;
                tb.Text = oldText;
                IsInEditMode = false;
            }
        }
        /// <summary>
        /// Exact, case-sensitive match against each group's Name, so "Tomato" and "tomato" count as
        /// different. A null list reports the name as unused.
        /// </summary>
        public bool isGroupNameUsed(List<MasterLight> list, string name)
        {
            bool isUsed = false;

            if (list == null)
                return isUsed;

            foreach (MasterLight light in list)
            {
                if (light.Name == name)
                {
                    isUsed = true;
                    break;
                }
            }
            return isUsed;
        }

        /// <summary>
        /// Validates a finished rename. The group comes from the DataContext of the Grid that holds
        /// the text box; if any lookup fails, nothing happens. Edit mode ends before the checks, so
        /// a rejected name also closes the editor.
        /// </summary>
        private void editableTextBoxHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            Grid parent = LogicalTreeHelper.GetParent(tb) as Grid;

            if (parent == null)
                return;

            MasterLight group = parent.DataContext as MasterLight;

            if (group == null)
                return;

            IsInEditMode = false;

            // An unchanged name is neither validated nor reported.
            if (oldText == tb.Text)
            {
                return;
            }

            // On rejection, the old name is written back and the items are refreshed so the header
            // shows it again.
            if (tb.Text == string.Empty)
            {
                group.Name = oldText;
                treeView.Items.Refresh();
                MessageBox.Show("Name cannot be empty");
                return;
            }

            // Uniqueness is checked only when the tree's DataContext is a List of MasterLight;
            // otherwise isGroupNameUsed gets null and accepts any name.
            if (isGroupNameUsed(treeView.DataContext as List<MasterLight>, tb.Text))
            {
                group.Name = oldText;
                treeView.Items.Refresh();
                MessageBox.Show("Name is already used");
                return;
            }

            group.Name = tb.Text;
            treeView.Items.Refresh();

            // Raised only after a rename is accepted, so listeners see no rejected or unchanged name.
            if (ValueChanged != null)
                ValueChanged(this, new PropertyChangedEventArgs("Focus"));
        }
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            IsInEditMode = false;
        }
        private void treeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                IsInEditMode = true;
            }
        }

        /// <summary>
        /// The first click on a header only selects it; a click on an already selected header opens
        /// the editor. Handled stops the click from going further.
        /// </summary>
        private void textBlockHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = FindTreeItem(e.OriginalSource as DependencyObject);

            if (item.IsSelected)
            {
                IsInEditMode = true;
                e.Handled = true;
            }
        }
        #endregion
        #region PRIVATE_METHODS

        /// <summary>
        /// Walks up the visual tree from the clicked element to the nearest TreeViewItem, returning
        /// null if there is none.
        /// </summary>
        private static TreeViewItem FindTreeItem(DependencyObject source)
        {
            while (source != null && source is TreeViewItem == false)
                source = System.Windows.Media.VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }

        /// <summary>
        /// Context-menu delete that keeps the group's file; the group is read from the menu item's
        /// DataContext.
        /// </summary>
        private void InternalDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null)
                return;
            MasterLight group = menuItem.DataContext as MasterLight;
            DeleteFromItemSource(false, group);
            Refresh_Expand_GroupTreeView();
        }

        /// <summary>
        /// Same as InternalDeleteButton_Click, but also deletes the group's file from disk.
        /// </summary>
        private void InternalDeleteFileButton_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null)
                return;
            MasterLight group = menuItem.DataContext as MasterLight;
            DeleteFromItemSource(true, group);
            Refresh_Expand_GroupTreeView();
        }

        /// <summary>
        /// Removes the item at position GroupNumber, so that number must match the item's index.
        /// Then every group gets its new index, which is copied to each slave's treeViewIndex.
        /// Example: with groups 0, 1 and 2, deleting 1 makes the former group 2 number 1, and its
        /// slaves get treeViewIndex 1.
        /// </summary>
        private void DeleteFromItemSource(bool file, MasterLight item)
        {
            if (item == null) return;

            // The file is deleted only when asked for, the path is non-empty and the file exists.
            if (file && item.FilePath != string.Empty && File.Exists(item.FilePath))
                File.Delete(item.FilePath);

            IEditableCollectionView view = treeView.Items;

            if (view.CanRemove)
            {
                view.Remove(treeView.Items[item.GroupNumber]);
            }

            // The renumbering below follows the order of the view, which this sorts by Name.
            CollectionViewSource.GetDefaultView(treeView.ItemsSource).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            foreach (MasterLight light in treeView.Items)
            {
                view.EditItem(light);
                light.GroupNumber = treeView.Items.IndexOf(light);
                foreach (SlaveLight slave in light.SlaveLights)
                {
                    slave.treeViewIndex = light.GroupNumber;
                }
                view.CommitEdit();
                view.CancelEdit();
            }

            // Listeners learn that the groups changed, as after a rename.
            if (ValueChanged != null)
                ValueChanged(this, new PropertyChangedEventArgs("Delete"));
        }

        /// <summary>
        /// The group comes from the context menu's DataContext. The item is selected before edit
        /// mode is set, because treeView_SelectedItemChanged turns edit mode off.
        /// </summary>
        private void InternalEditButton_Click(object sender, RoutedEventArgs e)
        {

            MenuItem menuItem = sender as MenuItem;

            if (menuItem == null)
                return;

            ContextMenu contextMenu = LogicalTreeHelper.GetParent(menuItem) as ContextMenu;

            MasterLight light = contextMenu.DataContext as MasterLight;

            TreeViewItem treeViewItem = treeView.ItemContainerGenerator.ContainerFromItem(light) as TreeViewItem;

            if (treeViewItem == null) return;

            treeViewItem.IsSelected = true;

            Refresh_Expand_GroupTreeView();

            IsInEditMode = true;
        }

        /// <summary>
        /// Records which groups are expanded and which is selected, refreshes the items, then
        /// restores both by index. This works because GroupNumber is kept equal to position.
        /// Example: groups 0 and 2 expanded gives [0, 2], and items 0 and 2 get IsExpanded set
        /// again after the refresh. Any group without a GroupControl or container ends the method
        /// early, and exceptions are passed to the bug report.
        /// </summary>
        private void Refresh_Expand_GroupTreeView()
        {
            try
            {
                expandGroupTreeIndex.Clear();
                treeGroupSelected = -1;
                foreach (MasterLight item in treeView.Items)
                {
                    if (item.GroupControl == null)
                    {
                        return;
                    }
                    TreeViewItem parent = treeView.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                    if (parent == null)
                    {
                        return;
                    }

                    if (parent.IsExpanded)
                    {
                        expandGroupTreeIndex.Add(item.GroupNumber);
                    }
                    if (parent.IsSelected)
                    {
                        treeGroupSelected = item.GroupNumber;
                    }
                }

                // Refresh rebuilds the item containers, which is why their state is captured first
                // and reapplied after.
                treeView.Items.Refresh();

                foreach (int i in expandGroupTreeIndex)
                {
                    if (treeView.Items[i] == null)
                    {
                        return;
                    }

                    TreeViewItem tvi = treeView.ItemContainerGenerator.ContainerFromItem(treeView.Items[i]) as TreeViewItem;

                    if (tvi == null)
                    {
                        return;
                    }

                    tvi.IsExpanded = Booleans.TreeView_Is_Expanded;
                }

                // -1 means no group was selected.
                if (treeGroupSelected != -1)
                {
                    TreeViewItem tviSelected = treeView.ItemContainerGenerator.ContainerFromItem(treeView.Items[treeGroupSelected]) as TreeViewItem;

                    if (tviSelected == null)
                    {
                        return;
                    }

                    tviSelected.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Writes the field, not the property, so no PropertyChanged is raised here. It then
        /// redraws the tree and clears all selection.
        /// </summary>
        private void TreeView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isInEditMode = false;
            Refresh_Expand_GroupTreeView();
            clearSelected();
        }

        /// <summary>
        /// Deselects each slave and each group's container. It stops at the first group that has no
        /// GroupControl or no container, and leaves later groups as they are. Expanded group
        /// numbers are added to expandGroupTreeIndex without clearing it first.
        /// </summary>
        public void clearSelected()
        {
            foreach (MasterLight light in treeView.Items)
            {

                if (light.GroupControl == null)
                {
                    return;
                }

                foreach (SlaveLight slave in light.SlaveLights)
                {
                    slave.Modificators.IsSelected = false;
                }

                TreeViewItem parent = treeView.ItemContainerGenerator.ContainerFromItem(light) as TreeViewItem;

                if (parent == null)
                {
                    return;
                }

                parent.IsSelected = false;

                if (parent.IsExpanded)
                {
                    expandGroupTreeIndex.Add(light.GroupNumber);
                }
                if (parent.IsSelected)
                {
                    treeGroupSelected = light.GroupNumber;
                }
            }

        }

        private void Content_Opened(object sender, RoutedEventArgs e)
        {
            clearSelected();
        }

        /// <summary>
        /// Moves slaves in or out of the group's control group when the group type changes. The
        /// comparison uses item.MasterType; the selected string is only checked for null.
        /// </summary>
        private void cbLightType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb == null)
                return;

            string type = cb.SelectedItem as string;

            MasterLight item = cb.DataContext as MasterLight;

            if (item == null || type == null)
                return;

            foreach (SlaveLight slaveLight in item.SlaveLights)
            {
                // A slave whose type differs from the group's and that is still active is marked
                // inactive and bad. It is then removed from the connected targets with the same
                // Identificator. Example: group type A, active slave of type B, so it is flagged
                // and removed.
                if (item.MasterType != slaveLight.SlaveType)
                {
                    if (slaveLight.Modificators.IsActived)
                    {
                        if (!slaveLight.Modificators.IsBadGroup)
                        {
                            CommunicationLibrary.Communication.MultiDeviceControl.MControlDeviceTargets[] Connected_Targets_List = item.GroupControl.GetConnectedTargets().ToArray();
                            slaveLight.Modificators.IsActived = false;
                            slaveLight.Modificators.IsBadGroup = true;
                            foreach (CommunicationLibrary.Communication.MultiDeviceControl.MControlDeviceTargets device in Connected_Targets_List)
                            {
                                if (slaveLight.Identificator == device.Identificator)
                                {
                                    item.GroupControl.RemoveDeviceFromControlGroup(device);
                                    break;
                                }
                            }
                            Refresh_Expand_GroupTreeView();
                        }
                    }
                }
                else
                {
                    // A slave whose type matches again and that was flagged bad is reactivated. It
                    // is re-added from the available device units with the same Identificator.
                    if (slaveLight.Modificators.IsActived == false)
                    {
                        if (slaveLight.Modificators.IsBadGroup == true)
                        {
                            CommunicationLibrary.Communication.MultiDeviceControl.MControlDeviceBase[] Available_Remote_Device_Units_List = item.GroupControl.GetAllAvailableDeviceControlUnits().ToArray();
                            slaveLight.Modificators.IsActived = true;
                            slaveLight.Modificators.IsBadGroup = false;
                            foreach (CommunicationLibrary.Communication.MultiDeviceControl.MControlDeviceBase device in Available_Remote_Device_Units_List)
                            {
                                if (slaveLight.Identificator == device.Identificator)
                                {
                                    item.GroupControl.FilterAndAddRemoteDeviceToControlGroup(device);
                                    break;
                                }
                            }
                            Refresh_Expand_GroupTreeView();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
