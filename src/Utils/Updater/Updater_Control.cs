/*
 * Runs a ClickOnce update check and install, and exposes progress as bindable properties. The
 * constructor stores a resource dictionary for message texts and, when the app is network
 * deployed, starts an asynchronous update check. The check-completed handler either lets the user
 * choose or announces a mandatory update, then calls BeginUpdate, which starts the asynchronous
 * install. Progress handlers set ProgressValue and ProgressPercent, and the install handler also
 * sets ProgressText. Each setter raises PropertyChanged. When the install completes, the user is
 * offered an application restart.
 */
using GrowLight_SW_Multi.Utils.Report;
using System;
using System.ComponentModel;
using System.Deployment.Application;
using System.Reflection;
using System.Windows;
using Forms = System.Windows.Forms;

namespace GrowLight_SW_Multi.Utils.Updater
{
    public class Updater_Control : INotifyPropertyChanged
    {
        /// <summary>
        /// Every user-facing message is looked up by key in this dictionary and cast to string.
        /// </summary>
        ResourceDictionary main;
        MainWindow window;

        /// <summary>
        /// Called by each property setter, and it checks for subscribers first so that nothing is
        /// raised when no one listens.
        /// </summary>
        protected void OnPropertyChanged(string name)
        { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(name)); } }

        public event PropertyChangedEventHandler PropertyChanged;
        private long _ProgressValue;

        public long ProgressValue
        {
            get { return _ProgressValue; }
            set { _ProgressValue = value; OnPropertyChanged("ProgressValue"); }
        }

        private long _ProgressPercent;

        public long ProgressPercent
        {
            get { return _ProgressPercent; }
            set { _ProgressPercent = value; OnPropertyChanged("ProgressPercent"); }
        }
        private string _ProgressText = "-";

        public string ProgressText
        {
            get { return _ProgressText; }
            set { _ProgressText = value; OnPropertyChanged("ProgressText"); }
        }

        /// <summary>
        /// Set to the update's size in bytes when the check reports an update.
        /// </summary>
        long sizeOfUpdate;

        public Updater_Control(ResourceDictionary mainResources)
        {
            main = mainResources;

            Version version = Assembly.GetEntryAssembly().GetName().Version;
            UpdateApplication();
        }
        private void UpdateApplication()
        {
            try
            {
                // Outside a ClickOnce network deployment nothing is checked, and the constructor
                // just returns.
                if (ApplicationDeployment.IsNetworkDeployed)
                {
                    ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
                    ad.CheckForUpdateCompleted += new CheckForUpdateCompletedEventHandler(ad_CheckForUpdateCompleted);
                    ad.CheckForUpdateProgressChanged += new DeploymentProgressChangedEventHandler(ad_CheckForUpdateProgressChanged);
                    // The handlers are attached before the call, so the completion and progress
                    // events are received.
                    ad.CheckForUpdateAsync();
                }
            }
            catch (Exception e)
            {
                ReportBugControl.WriteBug(new GrowLight_SW_Multi.Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = e.ToString()
                });
            }
        }

        void ad_CheckForUpdateProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            // Integer division gives whole KiB, so 5000 bytes completed gives 4.
            ProgressValue = e.BytesCompleted / 1024;
            try
            {
                // Integer percent, so 750 of 3000 bytes gives 75; when BytesTotal is 0, the long
                // division throws and the catch shows 100.
                ProgressPercent = e.BytesCompleted * 100 / e.BytesTotal;
            }
            catch
            {
                ProgressPercent = 100;
            }

        }

        /// <summary>
        /// Maps a download state to a label: application files, application manifest, and
        /// deployment manifest for any other state.
        /// </summary>
        private string GetProgressString(DeploymentProgressState state)
        {
            if (state == DeploymentProgressState.DownloadingApplicationFiles)
            {
                return "application files";
            }
            else if (state == DeploymentProgressState.DownloadingApplicationInformation)
            {
                return "application manifest";
            }
            else
            {
                return "deployment manifest";
            }
        }

        /// <summary>
        /// An error or a cancel stops the flow here; a cancel shows a message first.
        /// </summary>
        void ad_CheckForUpdateCompleted(object sender, CheckForUpdateCompletedEventArgs e)
        {
            // An error only updates ProgressText, with no dialog, and it is checked before
            // cancellation.
            if (e.Error != null)
            {
                ProgressText = e.Error.Message;
                return;
            }
            if (e.Cancelled)
            {
                MessageBox.Show((string)main["__ErrUpdater_update_cancel"]);
                return;
            }

            if (e.UpdateAvailable)
            {
                sizeOfUpdate = e.UpdateSizeBytes;
                // For an optional update the user decides with OK or Cancel; a required update
                // shows a notice and then installs with no choice.
                if (!e.IsUpdateRequired)
                {
                    MessageBoxResult result = MessageBox.Show((string)main["__UpdateAvaible_update"], (string)main["__UpdateAvaible"], MessageBoxButton.OKCancel);
                    if (MessageBoxResult.OK == result)
                        BeginUpdate();
                }
                else
                {
                    MessageBox.Show((string)main["__MandatoryUpdate"]);
                    BeginUpdate();
                }
            }

        }

        private void BeginUpdate()
        {
            try
            {
                ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
                ad.UpdateCompleted += new AsyncCompletedEventHandler(ad_UpdateCompleted);
                ad.UpdateProgressChanged += new DeploymentProgressChangedEventHandler(ad_UpdateProgressChanged);
                ad.UpdateAsync();
            }catch(Exception e)
            {
                ReportBugControl.WriteBug(new GrowLight_SW_Multi.Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = e.ToString()
                });
            }

        }

        void ad_UpdateProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            ProgressValue = e.BytesCompleted / 1024;
            try
            {
                ProgressPercent = e.BytesCompleted * 100 / e.BytesTotal;
            }
            catch
            {
                ProgressPercent = 100;
            }
            // Fills the __UpdateStatus format with KiB done, KiB total and the event's percentage,
            // so 2048 of 4096 bytes gives 2, 4 and the reported percent.
            ProgressText = string.Format((string)main["__UpdateStatus"], e.BytesCompleted / 1024, e.BytesTotal / 1024, e.ProgressPercentage);
        }

        void ad_UpdateCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Here cancellation is checked before the error, the reverse of the order in the
            // check-completed handler.
            if (e.Cancelled)
            {
                MessageBox.Show((string)main["__ErrUpdater_install_cancel"]);
                return;
            }
            if (e.Error != null)
            {
                MessageBox.Show((string)main["__ErrUpdater_install_new_version"] + Environment.NewLine + e.Error.Message + Environment.NewLine + (string)main["__ErrUpdater_install_new_version_two"]);
                return;
            }
            MessageBoxResult result = MessageBox.Show((string)main["__AppRestart"], (string)main["__RestartApp"], MessageBoxButton.OKCancel);
            if (MessageBoxResult.OK == result)
            {
                // Forms.Application.Restart starts a new instance, and Shutdown then ends this WPF
                // process; Cancel leaves the current process running.
                Forms.Application.Restart();
                Application.Current.Shutdown();
            }

        }
    }
}
