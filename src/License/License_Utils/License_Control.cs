/*
 * Decides at startup which parts of the main window may be used, based on a signed license file.
 * CheckLicense first builds a base64 key from an embedded certificate (GetActivation), then reads
 * the license file from the license directory and verifies it through the license library. If
 * verification fails, it shows the activator dialog, and that dialog's closing handler either
 * restarts or closes the application. On success it maps the first six feature flags to
 * LicenseType and LicenseMode, and SetLicense hides every gated control before sending each
 * feature by type to SetFunctions, SetSpectrum or SetDevice. These reveal tabs, load spectrum
 * series into both spectrum charts and add devices, all through the static main reference and
 * static license fields that CheckLicense sets first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Groups.Config;
using GrowLight_SW_Multi.Groups.File_Control;
using GrowLight_SW_Multi.License.Application_Devices;
using GrowLight_SW_Multi.License.Application_Spectrums;
using GrowLight_SW_Multi.License.Verify;
using GrowLight_SW_Multi.Lights.Files.GroupLastSetting_File;
using GrowLight_SW_Multi.Utils.enums;
using GrowLight_SW_Multi.Utils.Report;
using LicenseCoreLibrary_Activation;
using ResourceDLL;
using static GrowLight_SW_Multi.Constants_Data.Int_Numbers;
using static GrowLight_SW_Multi.Constants_Data.Strings;
using Path = System.IO.Path;
using Graph_Data = GrowLight_SW_Multi.Lights.Graph_Data;

namespace GrowLight_SW_Multi.License.License_Utils
{
    public static class License_Control
    {
        /// <summary>
        /// Name handed to the license library for verification and activation; CheckLicense loads
        /// the embedded certificate only while it still equals Light_APP_Name, and nothing in this
        /// class reassigns it.
        /// </summary>
        private static string AppName = Light_APP_Name;
        /// <summary>
        /// Certificate bytes read from the manifest resource named by Light_License_file_path; they
        /// are passed to ShowLicense and to the activator dialog.
        /// </summary>
        private static byte[] _certPubicKeyData;
        /// <summary>
        /// Bytes of the embedded ActivationSign.pfx, used together with _certPwd to produce the
        /// secure key string.
        /// </summary>
        private static byte[] _activationcertPubicKeyData;

        /// <summary>
        /// Password for the activation certificate. GetActivation appends to it without clearing it
        /// first, so it expects a single call per process.
        /// </summary>
        private static readonly SecureString _certPwd = new SecureString();

        /// <summary>
        /// Base64 key produced by GetActivation; it stays empty until that call, and ShowLicense,
        /// the activator dialog and Valid all receive it.
        /// </summary>
        private static string secure = "";
        /// <summary>
        /// Start mode chosen by SetFunctions: forced to SINGLE or MULTI by those features, or taken
        /// from the saved group settings for "Single and Multi".
        /// </summary>
        public static StartMode OperationMode { get; private set; } = StartMode.SINGLE;
        /// <summary>
        /// Stays NO unless exactly one of the first three feature flags is enabled in a verified
        /// license; SetFunctions compares against it before unlocking single or multi control.
        /// </summary>
        public static LicenseTypes LicenseType = LicenseTypes.NO;
        public static LicenseModes LicenseMode = LicenseModes.NO;

        /// <summary>
        /// License type reported by the verified license itself, copied as-is; it is separate from
        /// the LicenseType derived from the feature flags.
        /// </summary>
        public static LicenseCoreLibrary_Activation.LicenseTypes LicenseVol = LicenseCoreLibrary_Activation.LicenseTypes.NOT_FOUND;
        /// <summary>
        /// Span value copied from the verified license; it stays 0 when verification fails.
        /// </summary>
        public static int TimeSpan = 0;
        /// <summary>
        /// MainWindow class
        /// </summary>
        public static MainWindow main { get; set; }
        /// <summary>
        /// Get Activation application with secure key file
        /// </summary>
        /// <param name="_assembly">Executable directory</param>
        public static void GetActivation(Assembly _assembly)
        {
            // Fills the SecureString one character at a time, because SecureString only accepts
            // characters appended individually.
            foreach (char ch in "CERT_PASSWORD_PLACEHOLDER")
            {
                _certPwd.AppendChar(ch);
            }

            // Copies the embedded certificate resource fully into memory so the bytes can be
            // handed to the activation library as an array.
            using (var ms = new MemoryStream())
            {
                _assembly.GetManifestResourceStream("GrowLight_SW_Multi.License.Verify.ActivationSign.pfx").CopyTo(ms);
                _activationcertPubicKeyData = ms.ToArray();
            }

            // A request entity holding only an app name; GenerateLicenseBASE64String turns it, the
            // certificate and its password into the key kept in secure.
            VerifyEntity obj = new VerifyEntity();

            obj.AppName = "light";
            secure = ActivationHandler.GenerateLicenseBASE64String(obj, _activationcertPubicKeyData, _certPwd);
        }
        /// <summary>
        /// First check for app license and laod controls and functions
        /// </summary>
        /// <param name="window"> MainWindow instance</param>
        public static void CheckLicense(MainWindow window)
        {
            // Stored first because every later step reads resources and controls through main.
            main = window;
            new Resource().GetVersion();
            LicenseBasic license = null;
            string verify = string.Empty;
            LicenseStatus status = LicenseStatus.NOT_LOADED;

            Assembly _assembly = Assembly.GetExecutingAssembly();

            // Must run before any verification, since ShowLicense, the activator dialog and Valid
            // all need the key it writes into secure.
            GetActivation(_assembly);

            // Loads the license-verification certificate from this executable's own resources
            // rather than from disk.
            if (AppName == Light_APP_Name)
            {
                using (var ms = new MemoryStream())
                {
                    _assembly.GetManifestResourceStream(Light_License_file_path).CopyTo(ms);
                    _certPubicKeyData = ms.ToArray();
                }
            }

            // The license file is expected at LightDrop_License_Directory, then a License
            // subfolder, then Light_License_file; a missing directory takes the same path as a
            // missing file.
            if (Directory.Exists(LightDrop_License_Directory) && Directory.Exists(LightDrop_License_Directory + Path.DirectorySeparatorChar + "License"))
            {
                if (File.Exists(LightDrop_License_Directory + Path.DirectorySeparatorChar + "License" + Path.DirectorySeparatorChar + Light_License_file))
                {
                    // ShowLicense returns the parsed license and reports the result through status
                    // and verify; only VERIFIED unlocks features.
                    license = (LicenseBasic)LicenseVerify.ShowLicense(AppName, typeof(LicenseBasic), typeof(object), File.ReadAllText(LightDrop_License_Directory + Path.DirectorySeparatorChar + "License" + Path.DirectorySeparatorChar + Light_License_file), secure, _certPubicKeyData, out status, out verify);
                }
                else
                {
                    // Marks the license as loaded but not verified, so the check below treats a
                    // missing file as invalid and opens the activator.
                    status = LicenseStatus.LOADED;
                    verify = (string) main.Resources["__Error_License_Not_Activated"];
                }
            }
            else
            {
                status = LicenseStatus.LOADED;
                verify = (string)main.Resources["__Error_License_Not_Activated"];
            }

            // Any status other than VERIFIED, including NOT_LOADED and LOADED, falls through to
            // the activation dialog.
            if (status == LicenseStatus.VERIFIED)
            {
                // Indexes feature positions 0 through 5, so a verified license needs at least six
                // entries. For example, flags true,false,false at positions 0-2 give SINGLE;
                // true,true,false matches no branch and leaves LicenseType unchanged.
                if (license.Feature[0].Enable && !license.Feature[1].Enable && !license.Feature[2].Enable)
                {
                    LicenseType = LicenseTypes.SINGLE;
                }
                else if (!license.Feature[0].Enable && license.Feature[1].Enable && !license.Feature[2].Enable)
                {
                    LicenseType = LicenseTypes.MULTI;
                }
                else if (!license.Feature[0].Enable && !license.Feature[1].Enable && license.Feature[2].Enable)
                {
                    LicenseType = LicenseTypes.BOTH;
                }

                // Positions 3-5 work the same way for the mode. false,true,false gives AUTOMATIC;
                // any combination with more or fewer than one flag set leaves LicenseMode
                // unchanged.
                if (license.Feature[3].Enable && !license.Feature[4].Enable && !license.Feature[5].Enable)
                {
                    LicenseMode = LicenseModes.MANUAL;
                }
                else if (!license.Feature[3].Enable && license.Feature[4].Enable && !license.Feature[5].Enable)
                {
                    LicenseMode = LicenseModes.AUTOMATIC;
                }
                else if (!license.Feature[3].Enable && !license.Feature[4].Enable && license.Feature[5].Enable)
                {
                    LicenseMode = LicenseModes.BOTH;
                }
                // Every verified license gets an enabled GR_4 device option appended here, so
                // SetDevice adds that device whatever the file lists.
                license.Feature.Add(new License_Options() { Enable = true, Name = "GR_4", Type = Type_t.Device });
                LicenseVol = license.Type;
                TimeSpan = license.LicenseSpan;
                // Runs after LicenseType and LicenseMode are set, because SetFunctions checks both
                // to decide which control features apply.
                SetLicense(license);
            }
            else
            {
                // Overwrites whatever message ShowLicense or the missing-file branch produced with
                // the generic not-valid text.
                verify = (string)main.Resources["__Error_License_Not_Valid"];
                MessageBox.Show(verify, String.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // The dialog gets the same app name, certificate bytes and secure key as
                // verification, plus the main window's language setting.
                LicenseActivator_GUI frm = new LicenseActivator_GUI(AppName, typeof(LicenseBasic), _certPubicKeyData, main.basicLang, secure, typeof(object));
                // The closing handler decides whether the app restarts or exits, so it must be
                // attached before the modal ShowDialog call.
                frm.Closing += Frm_Closing;
                frm.ShowDialog();
            }
        }
        /// <summary>
        /// If the license was successful or unsuccessful it will run this method
        /// throw this method you can control process and check if the license was successful or not
        /// if the license was successful we make application free for use and restart it
        /// otherwise we show MessageBox and close application
        /// </summary>
        /// <param name="sender"> Just object</param>
        /// <param name="e"> CancelEventArgs </param>
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private static void Frm_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Ignores closing events from any other sender type.
                if (!(sender is LicenseActivator_GUI)) return;

                // Checks the license again after the dialog closes; it uses only the app name and
                // secure key, not a file path.
                if (LicenseVerify.Valid(AppName, typeof(object), secure))
                {
                    // Starts a new process instance so startup runs CheckLicense against the newly
                    // activated license, then shuts this WPF application down.
                    System.Windows.Forms.Application.Restart();
                    Application.Current.Shutdown();
                }
                else
                {
                    // Without a valid license the main window is closed, ending the session.
                    main.Main.Close();
                }
            }
            catch (Exception exception)
            {
                // Failures here are logged rather than thrown, because this runs inside a
                // window-closing event.
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
            }
        }

        /// <summary>
        /// In this method we control the application functions 
        /// </summary>
        /// <param name="license"> LicenseBasic class </param>
        private static void SetLicense(LicenseBasic license)
        {
            try
            {
                #region Set license for verified project
                // Resets every gated control to collapsed before the features are applied, so only
                // what the loop re-enables ends up visible.
                ClearFunctions();
                // Features are applied in list order, so later entries can override earlier ones,
                // for example the tab selection each control feature sets.
                foreach (License_Options t in license.Feature)
                {
                    switch (t.Type)
                    {
                        case Type_t.Functionallity:
                            SetFunctions(t);
                            break;
                        case Type_t.Spectrum:
                            SetSpectrum(t);
                            break;
                        case Type_t.Device:
                            SetDevice(t);
                            break;
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// Clears all functions 
        /// </summary>
        private static void ClearFunctions()
        {
            try
            {
                // Each gated element is collapsed; the feature handlers in SetFunctions and
                // SetSpectrum make the licensed ones visible again.
                main.menu.Visibility = Visibility.Collapsed;
                main.Menu_GroupSettings.Visibility = Visibility.Collapsed;
                main.cbDeviceSelection.Visibility = Visibility.Collapsed;
                main.btnConnect_Disconnect.Visibility = Visibility.Collapsed;
                main.tab_Manual.Visibility = Visibility.Collapsed;
                main.tab_Automatic.Visibility = Visibility.Collapsed;
                main.tab_Offline.Visibility = Visibility.Collapsed;
                main.tabGroupSetting.Visibility = Visibility.Collapsed;
                main.tab_spectrum.Visibility = Visibility.Collapsed;
                main.tab_spectrum_off.Visibility = Visibility.Collapsed;
                // Default tab selection when no feature picks another; "Offline modify" selects 3
                // only when LicenseMode is NO, and the control features select 0, 1 or 2.
                main.tab.SelectedIndex = 4;
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// This method determines which functionalities must make free for use
        /// </summary>
        /// <param name="opt">License_Options class</param>
        private static void SetFunctions(License_Options opt)
        {
            try
            {
                switch (opt.Name)
                {
                    case "Single Control":
                        try
                        {
                            // Applies only when the feature flag is on and the derived LicenseType
                            // is SINGLE; a "Single Control" entry in a MULTI license does nothing.
                            if (!opt.Enable || LicenseType != LicenseTypes.SINGLE) break;
                            main.Menu_GroupSettings.Visibility = Visibility.Collapsed;
                            // Hides the group file list and shifts the tree view and visualization
                            // one grid column left, into columns 0 and 1.
                            if (main.lvGroupsFile.Visibility == Visibility.Visible)
                            {
                                if (main.lvGroupsFile.SelectedIndex != -1)
                                {
                                    main.lvGroupsFile.SelectedIndex = -1;
                                }

                                main.lvGroupsFile.Visibility = Visibility.Collapsed;
                                // Multi mode puts these two controls in columns 1 and 2; single
                                // mode returns them to 0 and 1.
                                main.fileTreeView.SetValue(Grid.ColumnProperty, 0);
                                main.tabVisualization.SetValue(Grid.ColumnProperty, 1);
                            }

                            if (main.tabGroupSetting.Visibility == Visibility.Visible)
                            {
                                main.tabGroupSetting.Visibility = Visibility.Collapsed;
                            }

                            if (main.cbDeviceSelection.Visibility == Visibility.Hidden)
                            {
                                main.cbDeviceSelection.Visibility = Visibility.Visible;
                            }

                            // Loads the stored group configuration, or creates one with SINGLE
                            // mode if none exists, then saves it so the file records single mode.
                            var tmp = Group_FileControl.LoadGroupSettings();
                            if (tmp != null)
                            {
                                tmp.ConfigStartMode = StartMode.SINGLE;
                            }
                            else
                            {
                                tmp = Group_FileControl.CreateConfigFile(StartMode.SINGLE, "", null);
                            }

                            // Set before saving, so OperationMode reflects SINGLE even if the save
                            // call throws, since the exception is caught below.
                            OperationMode = StartMode.SINGLE;
                            Group_FileControl.SafeGroupSettings(tmp);
                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }

                        break;
                    case "Multi Control":
                        try
                        {
                            // Applies only when LicenseType is MULTI; the branches below show the
                            // group list, group menu and group settings tab.
                            if (!opt.Enable || LicenseType != LicenseTypes.MULTI) break;
                            main.menu.Visibility = Visibility.Visible;
                            main.Menu_GroupSettings.Visibility = Visibility.Visible;
                            if (main.lvGroupsFile.Visibility == Visibility.Collapsed)
                            {
                                if (main.lvGroupsFile.SelectedIndex != -1)
                                {
                                    main.lvGroupsFile.SelectedIndex = -1;
                                }

                                main.lvGroupsFile.Visibility = Visibility.Visible;
                                main.fileTreeView.SetValue(Grid.ColumnProperty, 1);
                                // Clears the tree view when switching to the group layout, so no
                                // single-mode file tree remains in the moved control.
                                main.fileTreeView.Items.Clear();
                                main.tabVisualization.SetValue(Grid.ColumnProperty, 2);
                            }

                            if (main.tabGroupSetting.Visibility == Visibility.Collapsed)
                            {
                                main.tabGroupSetting.Visibility = Visibility.Visible;
                            }

                            if (main.cbDeviceSelection.Visibility == Visibility.Hidden)
                            {
                                main.cbDeviceSelection.Visibility = Visibility.Visible;
                            }

                            // Multi control opens on tab index 2, the tab index this code also
                            // makes visible as the group settings tab.
                            main.tab.SelectedIndex = 2;
                            var tmp = Group_FileControl.LoadGroupSettings();
                            if (tmp != null)
                            {
                                tmp.ConfigStartMode = StartMode.MULTI;
                            }
                            else
                            {
                                tmp = Group_FileControl.CreateConfigFile(StartMode.MULTI, "", null);
                            }

                            OperationMode = StartMode.MULTI;
                            Group_FileControl.SafeGroupSettings(tmp);
                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }
                        break;
                    case "Single and Multi":
                        try
                        {
                            // For a BOTH license the layout starts as single mode, but the stored
                            // start mode is respected instead of forced.
                            if (!opt.Enable || LicenseType != LicenseTypes.BOTH) break;
                            main.menu.Visibility = Visibility.Visible;
                            main.Menu_GroupSettings.Visibility = Visibility.Visible;
                            if (main.lvGroupsFile.Visibility == Visibility.Visible)
                            {
                                if (main.lvGroupsFile.SelectedIndex != -1)
                                {
                                    main.lvGroupsFile.SelectedIndex = -1;
                                }

                                main.lvGroupsFile.Visibility = Visibility.Collapsed;
                                main.fileTreeView.SetValue(Grid.ColumnProperty, 0);
                                main.tabVisualization.SetValue(Grid.ColumnProperty, 1);
                            }

                            if (main.tabGroupSetting.Visibility == Visibility.Visible)
                            {
                                main.tabGroupSetting.Visibility = Visibility.Collapsed;
                            }

                            if (main.cbDeviceSelection.Visibility == Visibility.Hidden)
                            {
                                main.cbDeviceSelection.Visibility = Visibility.Visible;
                            }

                            // Only a missing configuration is created; an existing one keeps its
                            // ConfigStartMode, which becomes OperationMode.
                            var tmp = Group_FileControl.LoadGroupSettings();
                            // We set single mode by default 
                            if (tmp == null)
                            {
                                tmp = Group_FileControl.CreateConfigFile(StartMode.SINGLE, "", null);
                            }

                            // When an existing configuration is loaded, its start mode can be
                            // SINGLE or MULTI, and OperationMode follows it here.
                            OperationMode = tmp.ConfigStartMode;
                            Group_FileControl.SafeGroupSettings(tmp);
                            main.tab.SelectedIndex = 0;

                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }
                        break;
                    case "Manual Control":
                        try
                        {
                            // Requires LicenseMode MANUAL; that value comes from feature position
                            // 3 alone being enabled.
                            if (!opt.Enable || LicenseMode != LicenseModes.MANUAL) break;
                            main.menu.Visibility = Visibility.Visible;
                            main.cbDeviceSelection.Visibility = Visibility.Visible;
                            main.btnConnect_Disconnect.Visibility = Visibility.Visible;
                            main.tab_Manual.Visibility = Visibility.Visible;
                            main.tab.SelectedIndex = 0;
                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }
                        break;
                    case "Automatic Control":
                        try
                        {
                            // Requires LicenseMode AUTOMATIC, derived from feature position 4
                            // alone being enabled, and opens tab index 1.
                            if (!opt.Enable || LicenseMode != LicenseModes.AUTOMATIC) break;
                            main.menu.Visibility = Visibility.Visible;
                            main.cbDeviceSelection.Visibility = Visibility.Visible;
                            main.btnConnect_Disconnect.Visibility = Visibility.Visible;
                            main.tab_Automatic.Visibility = Visibility.Visible;
                            main.tab.SelectedIndex = 1;
                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }
                        break;
                    case "Manual and Automatic":
                        try
                        {
                            // Requires LicenseMode BOTH and shows both the manual and automatic
                            // tabs, starting on the manual one.
                            if (!opt.Enable || LicenseMode != LicenseModes.BOTH) break;
                            main.menu.Visibility = Visibility.Visible;
                            main.cbDeviceSelection.Visibility = Visibility.Visible;
                            main.btnConnect_Disconnect.Visibility = Visibility.Visible;
                            main.tab_Manual.Visibility = Visibility.Visible;
                            main.tab_Automatic.Visibility = Visibility.Visible;
                            main.tab.SelectedIndex = 0;
                        }
                        catch (Exception ex)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
                        }
                        break;
                    case "Offline modify":
                        try
                        {
                            // Independent of LicenseType and LicenseMode; only the feature flag
                            // matters.
                            if (!opt.Enable) break;
                            main.tab_Offline.Visibility = Visibility.Visible;
                            // Selects the offline tab only when no manual or automatic mode is
                            // licensed, so a licensed control tab keeps precedence.
                            if (LicenseMode == LicenseModes.NO)
                            {
                                main.tab.SelectedIndex = 3;
                            }
                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }
        /// <summary>
        /// Get current assembly location
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI; UriBuilder extracts its path, and unescaping turns
                // sequences such as %20 back into spaces before the directory is taken.
                var codeBase = Assembly.GetExecutingAssembly().CodeBase;
                var uri = new UriBuilder(codeBase);
                var path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// This method determines what kind of spectrum graph you want to see
        /// </summary>
        /// <param name="opt"></param>
        private static void SetSpectrum(License_Options opt)
        {
            try
            {
                switch (opt.Name)
                {
                    case "Spectrums":
                        try
                        {
                            if (!opt.Enable) break;
                            // Both the online and offline spectrum tabs are unlocked together by a
                            // single "Spectrums" feature.
                            main.tab_spectrum.Visibility = Visibility.Visible;
                            main.tab_spectrum_off.Visibility = Visibility.Visible;
                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }

                        break;

                    case "Bio Spectrums":
                        try
                        {
                            if (!opt.Enable) break;

                            // Four reference series are loaded from the resource assembly, each
                            // scaled and added to both spectrum charts if it deserializes.
                            Graph_Data.Graph_Serie<Graph_Data.XY> _par_bio = null;
                            Graph_Data.Graph_Serie<Graph_Data.XY> _chlorofyl_a1 = null;
                            Graph_Data.Graph_Serie<Graph_Data.XY> _chlorofyl_b1 = null;
                            Graph_Data.Graph_Serie<Graph_Data.XY> _bioDIN = null;
                            
                            // To compile mode
                            try
                            {
                                // The relative path resolves against the current working
                                // directory; if loading fails there, the catch retries from the
                                // executable's directory.
                                _par_bio = ReadResourceFile("..\\..\\resource_dll\\ResourceDLL.dll", "ResourceDLL.Resources.Par.spectrum") as
                                    Graph_Data.Graph_Serie<Graph_Data.XY>;
                            }
                            catch
                            {
                                // To exe mode
                                _par_bio = ReadResourceFile(AssemblyDirectory + "\\ResourceDLL.dll", "ResourceDLL.Resources.Par.spectrum") as
                                    Graph_Data.Graph_Serie<Graph_Data.XY>;
                            }
                            // A null result, meaning the deserialized object is not a Graph_Serie
                            // of XY, skips the charts for this series.
                            if (_par_bio != null)
                            {
                                foreach (var p in _par_bio.Points)
                                {
                                    // Scales the stored values by 100 in place, for example 0.42
                                    // becomes 42; both charts then bind to the same scaled points.
                                    p.y = p.y * 100;


                                }
                                // The same series object goes to both charts; Make_SpecGraph
                                // registers it in main.spectrums only once.
                                Make_SpecGraph(main.Chart_LightSetting_spec_off, _par_bio);
                                Make_SpecGraph(main.Chart_LightSetting_spec, _par_bio);

                            }

                            // To compile mode
                            try
                            {
                                _chlorofyl_a1 = ReadResourceFile("..\\..\\resource_dll\\ResourceDLL.dll", "ResourceDLL.Resources.chlorofyl_a.spectrum") as
                                    Graph_Data.Graph_Serie<Graph_Data.XY>;
                            }
                            catch
                            {
                                // To exe mode
                                _chlorofyl_a1 = ReadResourceFile(AssemblyDirectory + "\\ResourceDLL.dll", "ResourceDLL.Resources.chlorofyl_a.spectrum") as
                                    Graph_Data.Graph_Serie<Graph_Data.XY>;
                            }

                            // Same load-scale-plot sequence as the previous series, using the
                            // chlorofyl_a resource.
                            if (_chlorofyl_a1 != null)
                            {
                                foreach (var p in _chlorofyl_a1.Points)
                                {
                                    p.y = p.y * 100;


                                }
                                Make_SpecGraph(main.Chart_LightSetting_spec_off, _chlorofyl_a1);
                                Make_SpecGraph(main.Chart_LightSetting_spec, _chlorofyl_a1);

                            }
                            
                            // To compile mode
                            try
                            {
                                _chlorofyl_b1 = ReadResourceFile("..\\..\\resource_dll\\ResourceDLL.dll", "ResourceDLL.Resources.chlorofyl_b.spectrum") as
                                    Graph_Data.Graph_Serie<Graph_Data.XY>;
                            }
                            catch
                            {
                                // To exe mode
                                _chlorofyl_b1 = ReadResourceFile(AssemblyDirectory + "\\ResourceDLL.dll", "ResourceDLL.Resources.chlorofyl_b.spectrum") as
                                    Graph_Data.Graph_Serie<Graph_Data.XY>;
                            }

                            // Same sequence for the chlorofyl_b resource.
                            if (_chlorofyl_b1 != null)
                            {
                                foreach (var p in _chlorofyl_b1.Points)
                                {
                                    p.y = p.y * 100;
                                }
                                Make_SpecGraph(main.Chart_LightSetting_spec_off, _chlorofyl_b1);
                                Make_SpecGraph(main.Chart_LightSetting_spec, _chlorofyl_b1);
                            }

                            // To compile mode
                            try
                            {
                                _bioDIN = ReadResourceFile("..\\..\\resource_dll\\ResourceDLL.dll", "ResourceDLL.Resources.DIN.spectrum") as
                                    Graph_Data.Graph_Serie<Graph_Data.XY>;
                            }
                            catch
                            {
                                // To exe mode
                                _bioDIN = ReadResourceFile(AssemblyDirectory + "\\ResourceDLL.dll", "ResourceDLL.Resources.DIN.spectrum") as
                                    Graph_Data.Graph_Serie<Graph_Data.XY>;
                            }
                            // The series loaded from the DIN resource is drawn as a spline when
                            // its deserialized Name equals "DIN", as Put_DataToGraph_Spec checks.
                            if (_bioDIN != null)
                            {
                                foreach (var p in _bioDIN.Points)
                                {
                                    p.y = p.y * 100;
                                }
                                Make_SpecGraph(main.Chart_LightSetting_spec_off, _bioDIN);
                                Make_SpecGraph(main.Chart_LightSetting_spec, _bioDIN);
                            }

                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }
                        break;
                    case "Hen Spectrums":
                        try
                        {
                            // The "Hen Spectrums" feature loads one series, from the Slepice
                            // resource, with the same fallback path and scaling.
                            if (!opt.Enable) break;

                            Graph_Data.Graph_Serie<Graph_Data.XY> _DIN_compile = null;

                            // To compile mode
                            try
                            {
                                _DIN_compile = ReadResourceFile("..\\..\\resource_dll\\ResourceDLL.dll", "ResourceDLL.Resources.Slepice.spectrum") as
                                    Graph_Data.Graph_Serie<Graph_Data.XY>;
                            }
                            catch
                            {
                                // To exe mode
                                _DIN_compile = ReadResourceFile(AssemblyDirectory + "\\ResourceDLL.dll", "ResourceDLL.Resources.Slepice.spectrum") as
                                    Graph_Data.Graph_Serie<Graph_Data.XY>;
                            }
                            if (_DIN_compile != null)
                            {
                                foreach (var p in _DIN_compile.Points)
                                {
                                    p.y = p.y * 100;
                                }
                                Make_SpecGraph(main.Chart_LightSetting_spec_off, _DIN_compile);
                                Make_SpecGraph(main.Chart_LightSetting_spec, _DIN_compile);
                            }

                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

        /// <summary>
        /// This method read Xml file from resource DLL 
        /// </summary>
        /// <param name="assemblyOfDLL">DLL path file</param>
        /// <param name="resourceName">spectrum name file</param>
        /// <returns>Graph_Serie class</returns>
        public static object ReadResourceFile(string assemblyOfDLL, string resourceName)
        {
            // FileInfo turns a relative path into an absolute one, because Assembly.LoadFile needs
            // an absolute path.
            var assembly = Assembly.LoadFile(new FileInfo(assemblyOfDLL).FullName);
            var name = resourceName;
            string resource_xml = "";
            // GetManifestResourceStream returns null for an unknown resource name, and the
            // StreamReader constructor then throws; callers rely on exceptions like this to try
            // their second path.
            using (Stream stream = assembly.GetManifestResourceStream(name))
            using (StreamReader reader = new StreamReader(stream))
            {
                resource_xml = reader.ReadToEnd();
            }

            // The resource text is deserialized as XML into a Graph_Serie of XY points; the return
            // type is object, so callers cast it back with as.
            return Utils.XML_WriterReader<Graph_Data.Graph_Serie<Graph_Data.XY>>.FromXml(resource_xml);
        }

        /// <summary>
        /// simple make specGraph method
        /// </summary>
        /// <param name="chart">Spectrum chart type</param>
        /// <param name="value"> Spectrum points </param>
        private static void Make_SpecGraph(Syncfusion.UI.Xaml.Charts.SfChart chart, Graph_Data.Graph_Serie<Graph_Data.XY> value)
        {
            // Null inputs are ignored silently, so a failed resource load adds nothing to either
            // chart.
            if (value == null || chart == null)
                return;
            // Both spectrum charts get the same series; main.spectrums, from which FillSpectrumChart
            // redraws them, keeps it once.
            if (!main.spectrums.Exists(spectrum => spectrum.Spectrum.Spectrum == value))
                Create_Spectral_Graph(value, ref chart);

            // Runs on every call, so each chart receives its own chart series, built from the
            // shared points.
            Put_DataToGraph_Spec(value, ref chart);
        }

        /// <summary>
        /// This method create spectrum graph
        /// </summary>
        /// <param name="value">Spectrum points</param>
        /// <param name="chart">Spectrum chart type</param>
        private static void Create_Spectral_Graph(Graph_Data.Graph_Serie<Graph_Data.XY> value, ref Syncfusion.UI.Xaml.Charts.SfChart chart)
        {
            // Builds a point-by-point copy of the series, while the entry added to main.spectrums
            // below refers to the original value and its Points list.
            var _tmp = new Graph_Data.Graph_Spectrum();
            _tmp.Name = value.Name;
            _tmp.Spectrum = new Graph_Data.Graph_Serie<Graph_Data.XY> {Name = value.Name};
            if (_tmp.Spectrum != null)
            {
                _tmp.Spectrum.Name = value.Name;
                for (int i = 0; i < value.Points.Count; i++)
                {
                    _tmp.Spectrum.Points.Add(new Graph_Data.XY((double)(value.Points[i].x),
                      (double)(value.Points[i].y)));

                }
            }
            else
            {
                chart.Series.Clear();
            }

            // The DIN series gets a spline series with a rectangle legend icon on the entry; every
            // other name gets a straight line series.
            if (value.Name == "DIN")
            {
                List<Spectrums> _specs = main.spectrums;
                // Activeted is set to true, so the new entry starts active, and PointsData points
                // to the same list the charts are bound to.
                Spectrums _spec = new Spectrums() { Name = value.Name, Activeted = true, GraphIcon = Syncfusion.UI.Xaml.Charts.ChartLegendIcon.Rectangle, PointsData = value.Points };
                _spec.Spectrum = new Graph_Data.Graph_Spectrum() { Name = value.Name, Spectrum = value };
                _spec.Spectrum.Spectrum_Spline_serie = new Syncfusion.UI.Xaml.Charts.SplineSeries()
                {
                    ItemsSource = value.Points,
                    XBindingPath = "x",
                    YBindingPath = "y",
                    Label = value.Name,
                    EnableAnimation = false,
                    AnimationDuration = new TimeSpan(0, 0, 0),
                    LegendIcon = Syncfusion.UI.Xaml.Charts.ChartLegendIcon.Rectangle,
                    ListenPropertyChange = true
                };
                // Appends to the window's shared spectrum list; Make_SpecGraph's existence check
                // on this list is what keeps each series from being added twice.
                _specs.Add(_spec);
            }
            else
            {
                List<Spectrums> _specs = main.spectrums;
                Spectrums _spec = new Spectrums() { Name = value.Name, Activeted = true, PointsData = value.Points };
                _spec.Spectrum = new Graph_Data.Graph_Spectrum() { Name = value.Name, Spectrum = value };
                _spec.Spectrum.Spectrum_line_serie = new Syncfusion.UI.Xaml.Charts.LineSeries()
                {
                    ItemsSource = value.Points,
                    XBindingPath = "x",
                    YBindingPath = "y",
                    Label = value.Name,
                    EnableAnimation = false,
                    AnimationDuration = new TimeSpan(0, 0, 0),
                    LegendIcon = Syncfusion.UI.Xaml.Charts.ChartLegendIcon.Rectangle,
                    ListenPropertyChange = true
                };
                _specs.Add(_spec);
            }
        }

        /// <summary>
        ///  We need this method for make beautiful spectrum graph color type
        /// </summary>
        /// <returns>GradientStopCollection</returns>
        private static GradientStopCollection SetMybrush()
        {
            // Builds a gradient with one stop per whole wavelength unit between the configured
            // start and stop wavelengths.
            GradientStopCollection grad = new GradientStopCollection();

            double _min = Double_Numbers.Init_Start_Spectrum_wavelength;
            double _max = Double_Numbers.Init_Stop_Spectrum_wavelength;

            byte _gamma = 128;

            // The difference is truncated to an int. For example, a range of 400 units gives 400
            // stops, and a range of 0 gives an empty collection.
            int _range = (int)(_max - _min);

            double[] myPositions = new double[_range];
            System.Windows.Media.Color[] myColors = new System.Windows.Media.Color[_range];

            for (int j = 0; j < _range; j++)
            {
                // The position simplifies to j divided by the range, running from 0 up to
                // (range-1)/range. With a range of 400, j = 200 lands at 0.5.
                myPositions[j] = ((_min + j - _min) / (_max - _min));

                // Each stop's colour comes from the wavelength _min + j, computed with a fixed
                // gamma of 128.
                myColors[j] = UtilsLibrary.Utils.WavelenghtToRgb.GetSpectralColor(_min + (j), _gamma);

                grad.Add(new GradientStop(myColors[j], myPositions[j]));
            }
            return grad;
        }

        /// <summary>
        /// This method puts points into a graph
        /// </summary>
        /// <param name="serie">graph points</param>
        /// <param name="chart">Spectrum chart type</param>
        public static void Put_DataToGraph_Spec(Graph_Data.Graph_Serie<Graph_Data.XY> serie, ref Syncfusion.UI.Xaml.Charts.SfChart chart)
        {
            if (serie == null || chart == null)
                return;
            // A series with no points is skipped, so a chart never receives an empty line.
            if (serie.Points == null || serie.Points.Count == (int)List_has_zero_item)
            {
                return;
            }
            //It prevents the control and the serie series to critical process at each point change.
            chart.SuspendSeriesNotification();

            // Matches the styling chosen in Create_Spectral_Graph: spline for DIN, straight line
            // otherwise, with animation disabled for both.
            if (serie.Name == "DIN")
            {
                Syncfusion.UI.Xaml.Charts.SplineSeries tmp = new Syncfusion.UI.Xaml.Charts.SplineSeries()
                {
                    ItemsSource = serie.Points,
                    XBindingPath = "x",
                    YBindingPath = "y",
                    Label = serie.Name,
                    EnableAnimation = false,
                    AnimationDuration = new TimeSpan(0, 0, 0),
                    LegendIcon = Syncfusion.UI.Xaml.Charts.ChartLegendIcon.Rectangle,
                    ListenPropertyChange = true
                };
                chart.Series.Add(tmp);
            }
            else
            {
                Syncfusion.UI.Xaml.Charts.LineSeries tmp = new Syncfusion.UI.Xaml.Charts.LineSeries()
                {
                    ItemsSource = serie.Points,
                    XBindingPath = "x",
                    YBindingPath = "y",
                    Label = serie.Name,
                    EnableAnimation = false,
                    AnimationDuration = new TimeSpan(0, 0, 0),
                    LegendIcon = Syncfusion.UI.Xaml.Charts.ChartLegendIcon.Rectangle,
                    ListenPropertyChange = true
                };
                chart.Series.Add(tmp);
            }
            //It enables the control and the serie series to continue their operations after the critical notification process.
            chart.ResumeSeriesNotification();
        }

        /// <summary>
        /// This method determines which devices must make free for use
        /// </summary>
        /// <param name="opt">License_Options class</param>
        private static void SetDevice(License_Options opt)
        {
            try
            {
                switch (opt.Name)
                {
                    // Each recognised device name adds one activated entry whose Name is the enum
                    // member's text; unknown names are ignored.
                    case "G_R02":
                        try
                        {
                            if (!opt.Enable) break;
                            // No duplicate check is made; every enabled matching option adds its
                            // own entry to main.devices.
                            main.devices.Add(new Devices()
                            {
                                Name = LightChannelTypes_t.G_R02.ToString(),
                                Activated = true,
                                Type = LightChannelTypes_t.G_R02
                            });
                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }

                        break;
                    case "G_R03":
                        try
                        {
                            if (!opt.Enable) break;
                            main.devices.Add(new Devices()
                            {
                                Name = LightChannelTypes_t.G_R03.ToString(),
                                Activated = true,
                                Type = LightChannelTypes_t.G_R03
                            });
                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }


                        break;
                    // Also reached through the GR_4 option that CheckLicense appends to every
                    // verified license.
                    case "GR_4":
                        try
                        {
                            if (!opt.Enable) break;
                            main.devices.Add(new Devices()
                            {
                                Name = LightChannelTypes_t.GR_4.ToString(),
                                Activated = true,
                                Type = LightChannelTypes_t.GR_4
                            });
                        }
                        catch (Exception exception)
                        {
                            ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = exception.ToString() });
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error() { Time = DateTime.Now, Ex = ex.ToString() });
            }
        }

    }
}
