/*
 * Shows the start-up mode choice as two radio buttons, with a detail label whose text comes from
 * the __SingleDetail or __MultiDetail resource. The constructor with a config merges the language
 * dictionary first, then checks the button for the saved start mode and sets the matching detail
 * text. The two Checked handlers update the label whenever either button becomes checked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GrowLight_SW_Multi.Constants_Data;

namespace GrowLight_SW_Multi.Guide_Panels.Guide_Mode
{
    /// <summary>
    /// Interaction logic for UserControl_Guide_StartUpMode.xaml
    /// </summary>
    public partial class UserControl_Guide_StartUpMode : UserControl
    {
        /// <summary>
        /// This constructor merges no language dictionary and sets no radio button or detail text.
        /// </summary>
        public UserControl_Guide_StartUpMode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for set control screen by settings.
        /// </summary>
        /// <param name="basicLang">Control screen language.</param>
        public UserControl_Guide_StartUpMode(string basicLang, Lights.Files.GroupLastSetting_File.GroupLastSetting_Config configFile)
        {
            InitializeComponent();
            // The dictionary must be merged before the detail text is read from Resources. If a
            // key is missing or not a string, the as cast yields null and the label shows nothing.
            SetLanguageDictionary(basicLang);

            // Without a config, the radio buttons keep the state defined in the XAML.
            if (configFile != null)
            {
                // SINGLE checks the single-mode button. Every other start mode checks the
                // multi-mode button.
                if (configFile.ConfigStartMode == Utils.enums.StartMode.SINGLE)
                {
                    this.rbtnSingleMode.IsChecked = true;
                    this.rbtnMultiMode.IsChecked = false;
                    this.lbStartUpModeDetail.Content = this.Resources["__SingleDetail"] as string;
                }
                else
                {
                    this.rbtnSingleMode.IsChecked = false;
                    this.rbtnMultiMode.IsChecked = true;
                    this.lbStartUpModeDetail.Content = this.Resources["__MultiDetail"] as string;
                }
            }
        }

        /// <summary>
        /// Method for set language settings.
        /// </summary>
        /// <param name="lang">Control screen language.</param>
        public virtual void SetLanguageDictionary(string lang)
        {
            // en_US and cs_CZ select their dictionaries, and null or any other value falls back to
            // en-US. The Group_Settings dictionaries also supply the __SingleDetail and
            // __MultiDetail texts.
            ResourceDictionary dict = new ResourceDictionary();

            if (lang != null)
            {
                switch (lang)
                {
                    case Enum_String_Languages.en_US:
                        dict.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_en-US.xaml", UriKind.Relative);
                        break;
                    case Enum_String_Languages.cs_CZ:
                        dict.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_cs-CZ.xaml", UriKind.Relative);
                        break;
                    default:
                        dict.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_en-US.xaml", UriKind.Relative);
                        break;
                }
            }
            else
            {
                dict.Source = new Uri("Menu_Items/Group_Settings/Group_Settings_Panel/Group_Settings_Language_Resources/Group_Settings_Resource_dictionary_en-US.xaml", UriKind.Relative);
            }
            this.Resources.MergedDictionaries.Add(dict);
        }

        /// <summary>
        /// Event handler for selecting single mode option.
        /// </summary>
        private void rbtnSingleMode_Checked(object sender, RoutedEventArgs e)
        {
            // Setting IsChecked to true in the constructor also raises this event, so the same
            // text is written twice. Later it keeps the label in step with the user's choice.
            this.lbStartUpModeDetail.Content = this.Resources["__SingleDetail"] as string;
        }

        /// <summary>
        /// Event handler for selecting multi mode option.
        /// </summary>
        private void rbtnMultiMode_Checked(object sender, RoutedEventArgs e)
        {
            // This is the multi-mode counterpart of rbtnSingleMode_Checked and writes the
            // __MultiDetail text.
            this.lbStartUpModeDetail.Content = this.Resources["__MultiDetail"] as string;
        }
    }
}
