/*
 * Builds and runs the main window for controlling groups of lights. On construction it loads its
 * layout from XAML, fills its named element fields from that layout by reflection, applies the
 * saved language and wires the tabs. On load it checks the licence, runs the first-start guide and
 * restores saved groups; on closing, when a licence is in force, it saves the groups' last
 * settings and stops their engines. Shared helpers show localized messages, read and write XML
 * through file dialogs, work out channel power as PWM % * DAC % * full power / 10000, and draw
 * offset, spectrum and day-schedule charts. Two budget checks decide whether a new PWM or DAC
 * level keeps the total power within a limit: one reads the levels from the Manual or Offline
 * sliders, the other from a schedule step's channel data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Groups.File_Control;
using GrowLight_SW_Multi.Guide_Panels.Guide_Panel;
using GrowLight_SW_Multi.License.Application_Devices;
using GrowLight_SW_Multi.License.Application_Spectrums;
using GrowLight_SW_Multi.License.License_Utils;
using GrowLight_SW_Multi.Lights.Graph_Data;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Lights.ListAutomation_Data;
using GrowLight_SW_Multi.Menu_Items.Ethernet_Settings;
using GrowLight_SW_Multi.Menu_Items.Group_Settings.Group_Settings_Panel;
using GrowLight_SW_Multi.Properties;
using GrowLight_SW_Multi.UserControls;
using GrowLight_SW_Multi.Utils.enums;
using GrowLight_SW_Multi.Utils.Report;
using GrowLight_SW_Multi.Utils.Update;
using GrowLight_SW_Multi.Utils.Updater;
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Charts;

namespace GrowLight_SW_Multi
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Language of the window and of every dialog it opens.
        /// </summary>
        public string basicLang = Enum_String_Languages.en_US;
        /// <summary>
        /// Spectrums and light types the licence enables; License_Control fills both.
        /// </summary>
        public List<Spectrums> spectrums = new List<Spectrums>();
        public List<Devices> devices = new List<Devices>();
        /// <summary>
        /// The groups of lights the window works on: the connected light(s) in single mode, the
        /// groups in multi mode.
        /// </summary>
        public List<MasterLight> GroupControl = new List<MasterLight>();
        /// <summary>
        /// Stays null until the software update tab is first shown; ShowUpdate then creates it and
        /// binds the progress bar and status text to it, and later visits reuse this instance.
        /// </summary>
        private Updater_Control updater = null;

        /// <summary>
        /// Loads the layout, fills every named field of MainWindow.NamedElements.cs from it and wires the
        /// handlers once.
        /// </summary>
        public MainWindow()
        {
            Title = "GrowLight";
            Width = 1280;
            Height = 800;
            // A stored language replaces the en_US default; an empty or missing setting keeps
            // en_US.
            if (!string.IsNullOrEmpty(Settings.Default.DefaultLanguage))
            {
                basicLang = Settings.Default.DefaultLanguage;
            }
            // The layout is a XAML resource of this assembly and becomes the whole window content;
            // its root must be a FrameworkElement, because the cast and FindName below need one.
            FrameworkElement layout = (FrameworkElement)Application.LoadComponent(new Uri("/GrowLight_SW_Multi;component/MainWindow_Layout.xaml", UriKind.Relative));
            Content = layout;
            // Each non-public instance field of MainWindow is matched by name against the elements
            // of the layout; public fields such as basicLang are not looked at.
            foreach (FieldInfo field in typeof(MainWindow).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                object element = layout.FindName(field.Name);
                // A field is set only when an element of that name exists and its type fits the
                // field; otherwise the field keeps its value, so an element renamed in the layout
                // leaves its field null without any error here.
                if (element != null && field.FieldType.IsInstanceOfType(element))
                {
                    field.SetValue(this, element);
                }
            }
            SetLanguageDictionary(basicLang);
            // The Connect calls come after the reflection loop, so every named field they may read
            // is already assigned.
            ConnectNamedElements();
            Connect_Manual();
            Connect_Automatic();
            Connect_GroupSetting();
            Connect_Offline();
        }

        /// <summary>
        /// Replaces the window's language dictionary, and the application's one that the
        /// validation rules read, so every text bound to it changes.
        /// </summary>
        public void SetLanguageDictionary(string lang)
        {
            ResourceDictionary dict = new ResourceDictionary();
            // cs_CZ picks the Czech dictionary; every other value, unknown strings included, falls
            // back to English.
            switch (lang)
            {
                case Enum_String_Languages.cs_CZ:
                    dict.Source = new Uri("Language/MainWindow_Resource_dictionary_cs-CZ.xaml", UriKind.Relative);
                    break;
                default:
                    dict.Source = new Uri("Language/MainWindow_Resource_dictionary_en-US.xaml", UriKind.Relative);
                    break;
            }
            // Clear drops every merged dictionary of the window, not only an earlier language one,
            // so anything else merged here is lost on each call.
            Resources.MergedDictionaries.Clear();
            Resources.MergedDictionaries.Add(dict);
            // The same dictionary instance is merged into the application resources as well,
            // replacing whatever was merged there.
            Application.Current.Resources.MergedDictionaries.Clear();
            Application.Current.Resources.MergedDictionaries.Add(dict);
        }

        /// <summary>
        /// Checks the licence; without a valid one the window closes. On the first start the
        /// guide asks for the start mode, the interfaces and the groups, and in multi mode the
        /// saved groups are restored.
        /// </summary>
        private void Main_Loaded(object sender, RoutedEventArgs e)
        {
            // Decided before the licence check: no stored group settings means a first start,
            // which opens the guide further down.
            bool firstStart = Group_FileControl.LoadGroupSettings() == null;
            try
            {
                // CheckLicense receives the window itself; any exception from it is logged,
                // reported as an invalid licence, and closes the window.
                License_Control.CheckLicense(this);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
                ShowMessage("__Error_License_Not_Valid");
                Close();
                return;
            }
            // Only a verified licence sets a licence type; without one the window is closing.
            if (License_Control.LicenseType == LicenseTypes.NO)
                return;
            try
            {
                if (firstStart)
                {
                    // The guide is modal, so OperationMode is read only after it closes and a
                    // start mode chosen in the guide takes effect at once.
                    new Guide_GUI(basicLang, this) { Owner = this }.ShowDialog();
                }
                // Only multi mode restores the saved groups; in single mode GroupControl is left
                // as it is here.
                if (License_Control.OperationMode == StartMode.MULTI)
                {
                    RestoreGroups();
                }
            }
            catch (Exception ex)
            {
                // Failures of the guide or of the restore are only logged; the window stays open.
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Keeps the groups' last settings for the next start and stops every group engine.
        /// </summary>
        private void Main_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // With no licence type nothing is saved and no engine is stopped, matching
                // Main_Loaded, which returns before the guide and restore in that case.
                if (License_Control.LicenseType == LicenseTypes.NO)
                    return;
                // The last-setting file is built from the stored group settings, the operation
                // mode, the default directory and the current groups, then stored. It runs before
                // the stop loop in the same try block, so an exception while saving skips every
                // StopEngine call and is only logged.
                Group_FileControl.SafeGroupSettings(Group_FileControl.CreateLastSettingConfigFile(
                    Group_FileControl.LoadGroupSettings(), License_Control.OperationMode,
                    Settings.Default.Default_DirectoryPath, GroupControl));
                // Each group's engine is stopped one after another; an exception from one group
                // ends the loop, and the remaining groups are not stopped.
                foreach (MasterLight group in GroupControl)
                {
                    group.StopEngine();
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// At the starting width of 1280 both columns get 256; they are recomputed from the new
        /// width on every resize.
        /// </summary>
        private void Main_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The group tree and the group list take a fifth of the window.
            gridMaster.Width = new GridLength(e.NewSize.Width / 5);
            tabItemGridColumn0.Width = new GridLength(e.NewSize.Width / 5);
        }

        private void Menu_Language_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any sender other than Menu_Czech selects English.
                basicLang = sender == Menu_Czech ? Enum_String_Languages.cs_CZ : Enum_String_Languages.en_US;
                // Stored and saved first so the next start opens in this language, then the
                // dictionaries are swapped so texts bound to them change now.
                Settings.Default.DefaultLanguage = basicLang;
                Settings.Default.Save();
                SetLanguageDictionary(basicLang);
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void Menu_Interfaces_Ethernet_Setting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The modal Ethernet dialog starts from the stored Ethernet address and
                // address-find setting in the application settings.
                new Ethernet_Setting_GUI(basicLang, Settings.Default.Ethernet_Address, Settings.Default.Ethernet_Address_Find) { Owner = this }.ShowDialog();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        private void Menu_setting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each opening reloads the group settings through Group_FileControl instead of
                // using GroupControl, and passes the licence type and the window itself to the
                // dialog.
                new Group_Setting_GUI(basicLang, License_Control.LicenseType, Group_FileControl.LoadGroupSettings(), this) { Owner = this }.ShowDialog();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// The Automatic tab shows the groups; the software update tab the change log and the update progress.
        /// </summary>
        private void tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Selection changes of the lists and tabs inside bubble up here too.
                if (e.OriginalSource != tab)
                    return;
                // The two checks are separate; selecting any other tab does nothing here.
                if (tab.SelectedItem == tab_Automatic)
                    ShowAutomaticGroups();
                if (tab.SelectedItem == tab_web)
                    ShowUpdate();
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// The change log, and an updater driving the progress bar and the status text.
        /// </summary>
        private void ShowUpdate()
        {
            // The change log is read again on every visit to the tab, so it reflects what
            // Update_Control returns at that moment.
            lvUpdateLog.ItemsSource = Update_Control.ReadUpdate();
            // The updater and its two bindings are made only once, so the progress shown carries
            // on across tab switches instead of starting from a new updater.
            if (updater == null)
            {
                updater = new Updater_Control(Resources);
                // Both bindings use the updater as their source, so the progress bar and status
                // text follow its ProgressPercent and ProgressText properties.
                pbUpdater.SetBinding(RangeBase.ValueProperty, new Binding("ProgressPercent") { Source = updater });
                tbStatus.SetBinding(TextBlock.TextProperty, new Binding("ProgressText") { Source = updater });
            }
        }

        #region -Shared helpers
        /// <summary>
        /// Tells the user the text of the resource key, filled with args.
        /// </summary>
        private void ShowMessage(string key, params object[] args)
        {
            // The resource text is a composite format string filled with args, e.g. a text with
            // {0} and Max_Count_of_List as argument shows that number. A key missing from the
            // dictionaries gives a null format, which string.Format rejects by throwing.
            MessageBox.Show(string.Format((string)Resources[key], args));
        }

        /// <summary>
        /// Shows items in a list and redraws it, as the lists shown are plain lists.
        /// </summary>
        private static void Show(ItemsControl control, IEnumerable items)
        {
            control.ItemsSource = items;
            // Setting ItemsSource to the list it already holds changes nothing, so Refresh is what
            // makes added, removed or edited items appear.
            control.Items.Refresh();
        }

        /// <summary>
        /// The mode chosen in a mode combo: index 0 is ManualMode, 1 AutomaticMode.
        /// </summary>
        private static LightMode SelectedMode(Selector combo)
        {
            // Any other index, including -1 when nothing is selected, gives Manual.
            return combo.SelectedIndex == 1 ? LightMode.Automatic : LightMode.Manual;
        }

        /// <summary>
        /// Asks for a file and reads it with fromXml; null when cancelled, or unreadable (then it says so).
        /// </summary>
        private T OpenXmlFile<T>(string filterKey, string suffix, Func<string, T> fromXml) where T : class
        {
            // The filter text comes from the language dictionary under filterKey; suffix is added
            // when the user types a file name without one.
            OpenFileDialog dialog = new OpenFileDialog() { Filter = (string)Resources[filterKey], DefaultExt = suffix };
            // ShowDialog returns a nullable bool; both false and null count as cancelled.
            if (dialog.ShowDialog(this) != true)
                return null;
            try
            {
                // The whole file is read as text and handed to fromXml. Only an
                // InvalidOperationException turns into the message and a null result; other
                // exceptions, such as file access errors, reach the caller.
                return fromXml(File.ReadAllText(dialog.FileName));
            }
            catch (InvalidOperationException)
            {
                ShowMessage("__Msg_File_Error");
                return null;
            }
        }

        private void SaveXmlFile(string filterKey, string suffix, string xml)
        {
            SaveFileDialog dialog = new SaveFileDialog() { Filter = (string)Resources[filterKey], DefaultExt = suffix };
            // Writes only after the user confirms a name, replacing any existing file of that name
            // with xml.
            if (dialog.ShowDialog(this) == true)
                File.WriteAllText(dialog.FileName, xml);
        }

        /// <summary>
        /// Power of a channel: PWM % * DAC % * its full power / 10000.
        /// </summary>
        private static double ChannelPower(Channel_Data channel, double power)
        {
            // E.g. PWM 50 %, DAC 80 % and 100 W full power give 50 * 80 * 100 / 10000 = 40 W;
            // either level at 0 gives 0.
            return channel.PWM_Percent_number * channel.DAC_Percent_number * power / 10000;
        }

        /// <summary>
        /// Power of each of the first count channels (PWM % * DAC % * its power / 10000; 0 for the others)
        /// and their total.
        /// </summary>
        private static void ShowPower(Label[] labels, Label total, List<Channel_Data> channels, List<double> power,
            int count)
        {
            double sum = 0;
            // labels sets how many rows are written; channels and power are read only below count,
            // so they need at least as many entries as the smaller of count and labels.Length.
            for (int i = 0; i < labels.Length; i++)
            {
                // With 8 labels and count 3, labels 3 to 7 show 0 and add nothing to the total.
                double watts = i < count ? ChannelPower(channels[i], power[i]) : 0;
                // "0.##" keeps at most two decimals and drops trailing zeros, so 40 shows as "40"
                // and 12.3456 as "12.35", with the current culture's decimal separator.
                labels[i].Content = watts.ToString("0.##");
                sum += watts;
            }
            total.Content = sum.ToString("0.##");
        }

        /// <summary>
        /// Offset chart: per channel shown, a PWM [%], DAC [%] and POWER [W] column.
        /// </summary>
        private static void FillOffsetChart(SfChart chart, Graph_Offset graph, List<Channel_Data> channels,
            List<double> power, int count)
        {
            // Points from the previous call are removed first, so the chart shows only the
            // channels below count.
            graph.PWM.Points.Clear();
            graph.DAC.Points.Clear();
            graph.POWER.Points.Clear();
            for (int i = 0; i < count; i++)
            {
                // X labels are 1-based: channel index 0 is shown as "1".
                string name = (i + 1).ToString();
                graph.PWM.Points.Add(new NAME_VALUE(name, channels[i].PWM_Percent_number));
                graph.DAC.Points.Add(new NAME_VALUE(name, channels[i].DAC_Percent_number));
                graph.POWER.Points.Add(new NAME_VALUE(name, ChannelPower(channels[i], power[i])));
            }
            // New series are built on every call and stored in graph, replacing the ones from the
            // previous call.
            graph.PWM_serie = ColumnSeries(graph.PWM, Enum_String_Graph_Series_Type.PWM);
            graph.DAC_serie = ColumnSeries(graph.DAC, Enum_String_Graph_Series_Type.DAC);
            graph.POWER_serie = ColumnSeries(graph.POWER, Enum_String_Graph_Series_Type.Power);
            // Notifications are suspended while the series are swapped, so the chart redraws once
            // with all three in place, in the order PWM, DAC, POWER.
            chart.SuspendSeriesNotification();
            chart.Series.Clear();
            foreach (ChartSeries series in new ChartSeries[] { graph.PWM_serie, graph.DAC_serie, graph.POWER_serie })
                chart.Series.Add(series);
            chart.ResumeSeriesNotification();
        }

        private static FastColumnBitmapSeries ColumnSeries(Graph_Serie<NAME_VALUE> serie, string label)
        {
            // Binds by property name to the Name (x) and Value (y) of each NAME_VALUE; animation
            // is off so a refill shows at once.
            return new FastColumnBitmapSeries()
            {
                ItemsSource = serie.Points,
                XBindingPath = "Name",
                YBindingPath = "Value",
                Label = label,
                EnableAnimation = false,
                LegendIcon = ChartLegendIcon.Rectangle
            };
        }

        /// <summary>
        /// Spectrum chart: the spectrums the licence enables, drawn with License_Control's helper.
        /// </summary>
        private void FillSpectrumChart(SfChart chart)
        {
            // The old series are cleared, then each spectrum marked Activeted is added by
            // License_Control's helper, which takes the chart by ref; this chart is not suspended
            // while it fills.
            chart.Series.Clear();
            foreach (Spectrums spectrum in spectrums.Where(s => s.Activeted))
                License_Control.Put_DataToGraph_Spec(spectrum.Spectrum.Spectrum, ref chart);
        }

        /// <summary>
        /// Schedule chart: per channel shown, a PWM and a DAC line [%] over the time of day; the points are
        /// kept in graph.
        /// </summary>
        private static void FillDayChart(SfChart chart, Graph_DaySetting graph, DaySetting_Data schedule, int count)
        {
            // A sorted copy: the schedule keeps its own order, while the lines run through the
            // steps by time of day. Every step needs a TimeStamp, as reading Value of an empty one
            // throws.
            List<DaySetting_Item_Data> steps = schedule.DaySetting_Setting.OrderBy(s => s.TimeStamp.Value.TimeOfDay)
                .ToList();
            chart.SuspendSeriesNotification();
            chart.Series.Clear();
            // graph.DaySetting_Channel and every step's ChannelDataSetting need at least count
            // entries.
            for (int i = 0; i < count; i++)
            {
                // Copied so each lambda below reads its own channel number rather than the shared
                // loop variable.
                int channel = i;
                Graph_DaySetting_Channel_info line = graph.DaySetting_Channel[i];
                line.Name = (i + 1).ToString();
                // Each channel gets a PWM and a DAC line labelled with the series type, a space
                // and the 1-based channel number. E.g. steps at 06:00 with PWM 20 and at 18:00
                // with PWM 80 draw that channel's PWM line from (06:00, 20) to (18:00, 80).
                line.PWM_serie = ScheduleLine(line.PWM, steps, s => s.ChannelDataSetting[channel].PWM_Percent_number,
                    Enum_String_Graph_Series_Type.PWM + " " + line.Name);
                line.DAC_serie = ScheduleLine(line.DAC, steps, s => s.ChannelDataSetting[channel].DAC_Percent_number,
                    Enum_String_Graph_Series_Type.DAC + " " + line.Name);
                chart.Series.Add(line.PWM_serie);
                chart.Series.Add(line.DAC_serie);
            }
            chart.ResumeSeriesNotification();
        }

        private static FastLineSeries ScheduleLine(Graph_Serie<TIMESPAN_Y> serie, List<DaySetting_Item_Data> steps,
            Func<DaySetting_Item_Data, double> value, string label)
        {
            // serie takes the label and a new point collection, so graph keeps the points last
            // drawn; the selector is applied to every step at once while the collection is built.
            serie.Name = label;
            serie.Points = new ObservableCollection<TIMESPAN_Y>(
                steps.Select(s => new TIMESPAN_Y(s.TimeStamp.Value.TimeOfDay, value(s))));
            return new FastLineSeries()
            {
                ItemsSource = serie.Points,
                XBindingPath = "x",
                YBindingPath = "y",
                Label = label,
                EnableAnimation = false,
                LegendIcon = ChartLegendIcon.Rectangle
            };
        }

        /// <summary>
        /// Adds the step to the schedule that list shows, up to Max_Count_of_List steps.
        /// </summary>
        private void AddStep(DaySetting_Data schedule, ListView list, DaySetting_Item_Data step)
        {
            // A schedule already at Max_Count_of_List steps refuses the new step; the message gets
            // that limit as its format argument.
            if (schedule.DaySetting_Setting.Count >= Int_Numbers.Max_Count_of_List)
            {
                ShowMessage("__Msg_Max_Steps", Int_Numbers.Max_Count_of_List);
                return;
            }
            // The step goes at the end of the schedule list; order by time only comes from
            // SortSteps or from the chart's own sorted copy.
            schedule.DaySetting_Setting.Add(step);
            list.Items.Refresh();
        }

        /// <summary>
        /// Removes from the schedule the steps selected in source; list shows the schedule.
        /// </summary>
        private static void RemoveStepsSelectedIn(DaySetting_Data schedule, ListView source, ListView list)
        {
            // The selection is copied first, so the loop does not enumerate SelectedItems while
            // steps are removed; Remove drops the first matching step only. source and list are
            // separate parameters, so the selection can come from one view while another is
            // refreshed.
            foreach (DaySetting_Item_Data step in source.SelectedItems.OfType<DaySetting_Item_Data>().ToList())
                schedule.DaySetting_Setting.Remove(step);
            list.Items.Refresh();
        }

        /// <summary>
        /// Orders the steps of the schedule that list shows by their time of day.
        /// </summary>
        private static void SortSteps(DaySetting_Data schedule, ListView list)
        {
            // List.Sort is not stable, so steps at the same time of day may change places; unlike
            // FillDayChart this reorders the schedule itself.
            schedule.DaySetting_Setting.Sort((a, b) =>
                a.TimeStamp.Value.TimeOfDay.CompareTo(b.TimeStamp.Value.TimeOfDay));
            list.Items.Refresh();
        }

        private static bool IsStepChannelBox(TextBox box)
        {
            // A Tag such as "PWM_3" or "DAC_0" marks a channel cell; the part after the
            // four-character prefix is the channel index EditStepChannel parses.
            return box.Tag is string tag && (tag.StartsWith("PWM_") || tag.StartsWith("DAC_"));
        }

        /// <summary>
        /// The PWM_i / DAC_i TextBoxes below parent in the visual tree (a schedule row), in channel order.
        /// </summary>
        private static IEnumerable<TextBox> StepChannelBoxes(DependencyObject parent)
        {
            // Depth-first over the visual tree in child order; a matching box is yielded and its
            // own children are searched as well.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is TextBox box && IsStepChannelBox(box))
                    yield return box;
                foreach (TextBox inner in StepChannelBoxes(child))
                    yield return inner;
            }
        }

        /// <summary>
        /// Commits an edited PWM_i / DAC_i cell of a schedule row when the step stays within the power
        /// budget (none without power figures), else reverts it and tells by how much it is over. With all,
        /// the value goes to that kind of cell in every channel of the step, channel by channel up to the
        /// first one refused.
        /// </summary>
        private void EditStepChannel(ListView list, TextBox edited, bool all, List<double> power, float totalPower)
        {
            // The first four characters of the Tag give the cell kind, "PWM_" or "DAC_"; only
            // "PWM_" makes the check below treat the value as a PWM level.
            string kind = ((string)edited.Tag).Substring(0, 4);
            bool pwm = kind == "PWM_";
            // The row's DataContext is the schedule step whose channel data the cell edits.
            DaySetting_Item_Data step = (DaySetting_Item_Data)edited.DataContext;
            // Read as Channel_Data reads it: comma or dot, clamped to 0..100.
            double value = new Channel_Data() { PWM_Percent = edited.Text }.PWM_Percent_number;
            // With all, the step's row container is searched for every cell of the same kind;
            // ContainerFromItem gives null for a row that has no container.
            IEnumerable<TextBox> boxes = all
                ? StepChannelBoxes(list.ItemContainerGenerator.ContainerFromItem(step))
                    .Where(b => ((string)b.Tag).StartsWith(kind))
                : new[] { edited };
            // The boxes are listed before any of them is changed, and are handled in that order.
            foreach (TextBox box in boxes.ToList())
            {
                // E.g. "DAC_3" gives channel index 3.
                int index = int.Parse(((string)box.Tag).Substring(4));
                // The check reads step.ChannelDataSetting, which each UpdateSource below changes,
                // so with all a later channel is checked with earlier ones already at the new
                // value. The same value goes in as both PWM and DAC figure; pwm picks which one
                // counts.
                if (Check_GUI_Data_and_Sum_automatic(index, step.Channels, value, value, totalPower, out float current,
                    power, pwm, step.ChannelDataSetting))
                {
                    // Only the edited box is reset to its bound value; channels committed earlier
                    // in this loop keep the new value.
                    edited.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
                    // current is negative when over, so its negation is the overage: a 100 W
                    // budget, 70 W in the other channels and a 40 W new share give -10, shown as
                    // 10.
                    ShowMessage("__Msg_Over_Power", -current);
                    return;
                }
                // Copies the edited text into the box, which changes nothing for the edited box
                // itself, then pushes it through the binding into the step.
                box.Text = edited.Text;
                box.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// Checks a new PWM (or DAC) percent of channel index against the power budget, with the levels the
        /// sliders (online: the Manual tab's, else the Offline tab's) hold, and within it sets it in the
        /// channel. False, and told to the user, when it is over the budget.
        /// </summary>
        private bool SetChannelLevel(List<Channel_Data> channels, int index, int count, bool pwm, double percent,
            SlaveLight_File_Configuration config, bool online)
        {
            // The index goes in as a string because Check_GUI_Data_and_Sum switches on "0" to "7";
            // other indexes are never refused. Present levels come from the sliders chosen by
            // online, not from channels.
            if (Check_GUI_Data_and_Sum(index.ToString(), count, percent, percent, config.TotalPower,
                out float current, config.Power, pwm, online))
            {
                ShowMessage("__Msg_Over_Power", -current);
                return false;
            }
            // Invariant culture writes a dot, so 12.5 becomes "12.5" whatever the user's culture;
            // Channel_Data reads either separator.
            string text = percent.ToString(CultureInfo.InvariantCulture);
            if (pwm)
                channels[index].PWM_Percent = text;
            else
                channels[index].DAC_Percent = text;
            return true;
        }

        /// <summary>
        /// An offset moved from highest to value scales the channels' PWM (or DAC) so the highest gets value
        /// (from all zero, every channel gets it), channel by channel through setLevel up to the first one
        /// it refuses.
        /// </summary>
        private static void ScaleChannels(IEnumerable<Channel_Data> channels, bool pwm, double highest, double value,
            Func<int, double, bool> setLevel)
        {
            // Channels are visited in the order given, each scaled from its own present level.
            foreach (Channel_Data channel in channels)
            {
                double level = pwm ? channel.PWM_Percent_number : channel.DAC_Percent_number;
                // E.g. highest 80 and value 40: a channel at 60 goes to 30 and one at 80 to 40.
                // setLevel gets the channel's ChannelIndex, not its position in the sequence.
                if (!setLevel(channel.ChannelIndex, highest == 0 ? value : level * value / highest))
                    break;
            }
        }

        /// <summary>
        /// Each offset shows (and keeps as the base of its scaling) the highest level of its kind.
        /// </summary>
        private static void ShowOffsets(UserControl_Offset_Slider pwmOffset, UserControl_Offset_Slider dacOffset,
            IEnumerable<Channel_Data> channels)
        {
            // DefaultIfEmpty yields 0 when there are no channels, so both offsets then show the
            // level for 0.
            ShowOffset(pwmOffset, channels.Select(c => c.PWM_UNumber).DefaultIfEmpty().Max());
            ShowOffset(dacOffset, channels.Select(c => c.DAC_UNumber).DefaultIfEmpty().Max());
        }

        private static void ShowOffset(UserControl_Offset_Slider offset, ushort highest)
        {
            // The highest raw level sets the slider's maximum, and Percent is read back from the
            // control and written with a dot decimal.
            offset.SetMaxValue_percent(highest);
            offset.Percent = offset.GetMaxValue_percent().ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region -Function Declaration
        /// <summary>
        /// Budget check for a slider change: it sums every shown channel's draw from the Manual
        /// (online) or Offline slider levels, swaps channel index's share for the one the proposed
        /// value gives, and returns true when that total passes max. current gets the headroom
        /// left, zero or more, or, when over, the overage as a negative number.
        /// </summary>
        private bool Check_GUI_Data_and_Sum(string index, int number, double value_pwm, 
            double value_dac, double max, out float current, List<double> channelPower,
            bool pwm_value, bool online)
        {
            bool over_budget = false;
            double sum = 0;

            // cal keeps the whole budget, because max is reduced in place below.
            double cal = max;
            double current_data_pwm = 0;
            double current_data_dac = 0;

            // Only channels 0 to 7 have sliders; a j of 8 or more adds nothing, so a number above
            // 8 counts just the first eight. channelPower needs an entry for every channel
            // counted.
            for (int j = 0; j < number; j++)
            {
                switch (j)
                {
                    case 0:

                        current_data_dac = 0;
                        current_data_pwm = 0;
                        // online picks the Manual tab's slider pair, else the Offline tab's _off
                        // pair; the same choice repeats for every channel.
                        if (online)
                        {
                            current_data_pwm = PWM_control_0.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_0.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_0_off.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_0_off.TextBoxData.Percent_Number;
                        }
                        // E.g. PWM 50 and DAC 80 on a 100 W channel add 50 * 80 * 100 / 10000 = 40
                        // W to sum.
                        sum += (current_data_pwm * current_data_dac) * channelPower[j] / 10000;

                        continue;

                    case 1:

                        current_data_dac = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_1.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_1.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_1_off.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_1_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * current_data_dac) * channelPower[j] / 10000;
                        continue;

                    case 2:

                        current_data_dac = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_2.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_2.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_2_off.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_2_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * current_data_dac) * channelPower[j] / 10000;

                        continue;

                    case 3:

                        current_data_dac = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_3.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_3.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_3_off.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_3_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * current_data_dac) * channelPower[j] / 10000;

                        continue;

                    case 4:

                        current_data_dac = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_4.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_4.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_4_off.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_4_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * current_data_dac) * channelPower[j] / 10000;

                        continue;

                    case 5:

                        current_data_dac = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_5.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_5.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_5_off.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_5_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * current_data_dac) * channelPower[j] / 10000;

                        continue;

                    case 6:

                        current_data_dac = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_6.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_6.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_6_off.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_6_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * current_data_dac) * channelPower[j] / 10000;

                        continue;

                    case 7:

                        current_data_dac = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_7.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_7.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_7_off.TextBoxData.Percent_Number;
                            current_data_dac = DAC_control_7_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * current_data_dac) * channelPower[j] / 10000;

                        continue;

                    default:
                        continue;

                }
            }

            // The changed channel is picked by its index string; only "0" to "7" are checked.
            switch (index)
            {
                case "0":
                    current_data_dac = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_0.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_0.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_0_off.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_0_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        // For a PWM change a DAC of 0 counts as 0.1, so raising PWM on such a
                        // channel still adds a share: PWM 50 on a 100 W channel gives 50 * 0.1 *
                        // 100 / 10000 = 0.05 W.
                        if(current_data_dac == 0)
                        {
                            current_data_dac = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            // E.g. budget 100 W, 50 W per channel, channel 0 at PWM 100 / DAC 100
                            // (50 W) and channel 1 at 50 / 100 (25 W): sum is 75, and moving
                            // channel 0 to PWM 80 gives max = 100 - (75 - 50 + 40) = 35 of
                            // headroom.
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[0] / 10000) +
                                    ((value_pwm * current_data_dac) * channelPower[0] / 10000);
                        }
                        else
                        {
                            // max here is the budget minus the other channels and the new share,
                            // and this figure alone decides the returned flag.
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[0] / 10000) +
                                    ((value_pwm * current_data_dac) * channelPower[0] / 10000);
                        }
                        // cal is the same figure as max, except that the budget minus the other
                        // channels is rounded to float first; it becomes current when not over.
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[0] / 10000))) -
                            (value_pwm * current_data_dac * channelPower[0] / 10000);
                    }
                    else
                    {
                        // A DAC change uses the present PWM as it stands, with no 0.1 substitute,
                        // so on a channel at PWM 0 any DAC adds nothing.
                        if (current_data_dac < value_dac)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[0] / 10000) +
                                    (value_dac * current_data_pwm) * channelPower[0] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[0] / 10000) +
                                    (value_dac * current_data_pwm) * channelPower[0] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[0] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[0] / 10000);
                    }

                    // A total exactly at the budget leaves max at 0 and is still allowed; only a
                    // negative max refuses.
                    if (max < 0)
                    {
                        over_budget = true;
                    }
                    break;

                // Cases "1" to "7" repeat case "0", each with its own slider pair and channelPower
                // entry.
                case "1":
                    current_data_dac = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_1.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_1.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_1_off.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_1_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (current_data_dac == 0)
                        {
                            current_data_dac = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[1] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[1] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[1] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[1] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[1] / 10000))) -
                            (value_pwm * current_data_dac * channelPower[1] / 10000);
                    }
                    else
                    {
                        if (current_data_dac < value_dac)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[1] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[1] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[1] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[1] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[1] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[1] / 10000);
                    }

                    if (max < 0)
                    {
                        over_budget = true;
                    }
                    break;

                case "2":
                    current_data_dac = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_2.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_2.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_2_off.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_2_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (current_data_dac == 0)
                        {
                            current_data_dac = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[2] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[2] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[2] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[2] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[2] / 10000))) -
                            (value_pwm * current_data_dac * channelPower[2] / 10000);
                    }
                    else
                    {
                        if (current_data_dac < value_dac)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[2] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[2] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[2] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[2] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[2] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[2] / 10000);
                    }

                    if (max < 0)
                    {
                        over_budget = true;
                    }
                    break;

                case "3":
                    current_data_dac = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_3.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_3.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_3_off.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_3_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (current_data_dac == 0)
                        {
                            current_data_dac = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[3] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[3] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[3] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[3] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[3] / 10000))) - 
                            (value_pwm * current_data_dac * channelPower[3] / 10000);
                    }
                    else
                    {
                        if (current_data_dac < value_dac)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[3] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[3] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[3] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[3] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[3] / 10000))) - 
                            (value_dac * current_data_pwm * channelPower[3] / 10000);
                    }

                    if (max < 0)
                    {
                        over_budget = true;
                    }
                    break;

                case "4":
                    current_data_dac = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_4.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_4.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_4_off.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_4_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (current_data_dac == 0)
                        {
                            current_data_dac = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[4] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[4] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[4] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[4] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[4] / 10000))) -
                            (value_pwm * current_data_dac * channelPower[4] / 10000);
                    }
                    else
                    {
                        if (current_data_dac < value_dac)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[4] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[4] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[4] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[4] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[4] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[4] / 10000);
                    }

                    if (max < 0)
                    {
                        over_budget = true;
                    }
                    break;

                case "5":
                    current_data_dac = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_5.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_5.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_5_off.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_5_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (current_data_dac == 0)
                        {
                            current_data_dac = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[5] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[5] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[5] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[5] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm    * current_data_dac) * channelPower[5] / 10000))) -
                            (value_pwm * current_data_dac * channelPower[5] / 10000);
                    }
                    else
                    {
                        if (current_data_dac < value_dac)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[5] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[5] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[5] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[5] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[5] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[5] / 10000);
                    }

                    if (max < 0)
                    {
                        over_budget = true;
                    }
                    break;

                case "6":
                    current_data_dac = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_6.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_6.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_6_off.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_6_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (current_data_dac == 0)
                        {
                            current_data_dac = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[6] / 10000) +
                                    ((value_pwm * current_data_dac) * channelPower[6] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[6] / 10000) +
                                    (value_pwm * current_data_dac) * channelPower[6] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[6] / 10000))) -
                            (value_pwm * current_data_dac * channelPower[6] / 10000);
                    }
                    else
                    {
                        if (current_data_dac < value_dac)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[6] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[6] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[6] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[6] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[6] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[6] / 10000);
                    }

                    if (max < 0)
                    {
                        over_budget = true;
                    }
                    break;

                // Reaching this case needs channelPower to hold at least eight entries, as
                // channelPower[7] is read.
                case "7":
                    current_data_dac = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_7.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_7.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_7_off.TextBoxData.Percent_Number;
                        current_data_dac = DAC_control_7_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (current_data_dac == 0)
                        {
                            current_data_dac = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[7] / 10000) +
                                    ((value_pwm * current_data_dac) * channelPower[7] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[7] / 10000) +
                                    ((value_pwm * current_data_dac) * channelPower[7] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[7] / 10000))) -
                            (value_pwm * current_data_dac * channelPower[7] / 10000);
                    }
                    else
                    {
                        if (current_data_dac < value_dac)
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[7] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[7] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * current_data_dac) * channelPower[7] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[7] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * current_data_dac) * channelPower[7] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[7] / 10000);
                    }

                    if (max < 0)
                    {
                        over_budget = true;
                    }
                    break;

                default:
                    // An index outside "0" to "7" is never over budget, and current reports the
                    // whole budget.
                    cal = max;
                    break;
            }

            // current is the overage as a negative number when over, else the headroom; callers
            // negate it for the message.
            if (over_budget)
            {
                current = (float)max;
            }
            else
            {
                current = (float)cal;
            }

            return over_budget;
        }

        /// <summary>
        /// The same budget check for a schedule step: levels come from channel, the step's channel
        /// data, instead of the sliders, and index is a plain number with no limit of eight.
        /// </summary>
        private bool Check_GUI_Data_and_Sum_automatic(int index, int number, double value_pwm,
            double value_dac, double max, out float current, List<double> channelPower, bool pwm_value, List<Lights.Light_Data.Channel_Data> channel)
        {
            // Without power figures nothing is checked: it returns false with current 0, so every
            // edit is accepted.
            if(channelPower == null)
            {
                current = 0;
                return false;
            }

            bool over_budget = false;
            double sum = 0;

            double pwm_current = 0;
            double dac_current = 0;
            double cal = max;

            // channel and channelPower need at least number entries; EditStepChannel passes the
            // step's Channels count as number.
            for (int j = 0; j < number; j++)
            {
                pwm_current = channel[j].PWM_Percent_number;
                dac_current = channel[j].DAC_Percent_number;

                sum += (pwm_current * dac_current) * channelPower[j] / 10000;

            }

            // The changed channel's present levels; index must be below the count of channel and
            // channelPower.
            pwm_current = channel[index].PWM_Percent_number;
            dac_current = channel[index].DAC_Percent_number;

            if (pwm_value)
            {
                // As in the slider check, a DAC of 0 counts as 0.1 for a PWM change.
                if(dac_current == 0)
                {
                    dac_current = 0.1;
                }

                // This uses <=, so an unchanged duty cycle takes the first branch. The GUI version
                // sends equal values to the second; both subtract the new share.
                if (pwm_current <= value_pwm)
                {
                    max -= (sum - (pwm_current * dac_current) * channelPower[index] / 10000) +
                            ((value_pwm * dac_current) * channelPower[index] / 10000);
                }
                else
                {
                    // When the proposed duty cycle is lower, max = budget - other channels - new
                    // share, as above.
                    max -= (sum - (pwm_current * dac_current) * channelPower[index] / 10000) +
                            ((value_pwm * dac_current) * channelPower[index] / 10000);
                }
                // cal matches max up to the float rounding of the intermediate figure and becomes
                // current when not over.
                cal = ((float)(cal - (sum - (pwm_current * dac_current) * channelPower[index] / 10000))) - 
                    (value_pwm * dac_current * channelPower[index] / 10000);
            }
            else
            {
                // A DAC change uses the present PWM unchanged; a channel at PWM 0 adds nothing for
                // any DAC.
                if (dac_current < value_dac)
                {
                    max -= (sum - (pwm_current * dac_current) * channelPower[index] / 10000) +
                            ((value_dac * pwm_current) * channelPower[index] / 10000);
                }
                else
                {
                    max -= (sum - (pwm_current * dac_current) * channelPower[index] / 10000) +
                            ((value_dac * pwm_current) * channelPower[index] / 10000);
                }
                cal = ((float)(cal - (sum - (pwm_current * dac_current) * channelPower[index] / 10000))) - 
                    (value_dac * pwm_current * channelPower[index] / 10000);
            }

            // E.g. budget 60 W, other channels at 30 W and a new share of 30 W give max 0, which
            // is allowed; 31 W would give -1 and refuse.
            if (max < 0)
            {
                over_budget = true;
            }

            if (over_budget)
            {
                // The negative max reaches the caller, which shows its negation as the overage.
                current = (float)max;
            }
            else
            {
                // Not over: current is the headroom the new level leaves.
                current = (float)cal;
            }

            return over_budget;
        }
        #endregion
    }
}
