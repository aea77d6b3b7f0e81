/*
 * Edits the preferences. The constructor loads each control from SPCContext and Settings, and each
 * change handler writes its control's value straight back, so there is no separate save step.
 * Closing hides the hosting Popup when the control sits in one.
 */
using Peldevio.AOI.SPC;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace Peldevio.AOI.Inspecting
{
    /// <summary>
    /// 首选项：每项修改立即保存。
    /// </summary>
    public sealed partial class SettingsFlyout : UserControl
    {
        public SettingsFlyout()
        {
            this.InitializeComponent();

            CloseButton.Content = Strings.GetString("Back");
            ServerBox.Header = Strings.GetString("SPCServer");
            StationFilterBox.Header = Strings.GetString("StationFilter");
            TitleBox.Header = Strings.GetString("CustomTitle");
            BlinkSwitch.Header = Strings.GetString("BlinkAlarms");
            FillSwitch.Header = Strings.GetString("FillAlarms");
            SingleBoardSwitch.Header = Strings.GetString("SingleBoardRepairing");

            ServerBox.Text = SPCContext.SPCServer;
            StationFilterBox.Text = Settings.StationFilter;
            TitleBox.Text = Settings.CustomizeTitle;
            BlinkSwitch.IsOn = Settings.EnableBlinkAlarms;
            FillSwitch.IsOn = Settings.EnableFillAlarms;
            SingleBoardSwitch.IsOn = Settings.EnableSingleBoardReparing;
        }

        void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            var popup = this.Parent as Popup;
            if (popup != null)
                popup.IsOpen = false;
        }

        void ServerBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Blank text is ignored, so clearing the box keeps the previous server. Otherwise the
            // trimmed address is stored on every text change.
            if (!string.IsNullOrWhiteSpace(ServerBox.Text))
                SPCContext.SPCServer = ServerBox.Text.Trim();
        }

        void StationFilterBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The filter is stored exactly as typed; InspectionSummaryPage.LoadSummary later
            // splits it on commas and trims it.
            Settings.StationFilter = StationFilterBox.Text;
        }

        void TitleBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Settings.CustomizeTitle = TitleBox.Text;
        }

        void BlinkSwitch_Toggled(object sender, RoutedEventArgs e)
        {
            Settings.EnableBlinkAlarms = BlinkSwitch.IsOn;
        }

        void FillSwitch_Toggled(object sender, RoutedEventArgs e)
        {
            Settings.EnableFillAlarms = FillSwitch.IsOn;
        }

        void SingleBoardSwitch_Toggled(object sender, RoutedEventArgs e)
        {
            Settings.EnableSingleBoardReparing = SingleBoardSwitch.IsOn;
        }
    }
}
