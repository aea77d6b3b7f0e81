using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Globalization;
using Windows.UI.ApplicationSettings;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media.Animation;
using Peldevio.AOI.Inspecting.Common;

namespace Peldevio.AOI.Inspecting
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public sealed partial class App : Application
    {
        /// <summary>
        /// Initializes the singleton Application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
        {
            this.InitializeComponent();
            this.Suspending += OnSuspending;
        }

        /// <summary>
        /// Invoked when the application is launched normally by the end user.  Other entry points
        /// will be used when the application is launched to open a specific file, to display
        /// search results, and so forth.
        /// </summary>
        /// <param name="args">Details about the launch request and process.</param>
        protected async override void OnLaunched(LaunchActivatedEventArgs args)
        {
            // The badge polling is restarted on every launch and again on suspend.
            Notification.StartUpdate();

            Frame rootFrame = Window.Current.Content as Frame;

            // This runs on every activation, including when the window already has content.
            InspectionLoader.Current.Start();

            // Do not repeat app initialization when the Window already has content,
            // just ensure that the window is active            
            if (rootFrame == null)
            {
                // Create a Frame to act as the navigation context and associate it with
                // a SuspensionManager key
                rootFrame = new Frame();

                // The frame must be registered before RestoreAsync, because restore only fills in
                // the frames registered under a key.
                SuspensionManager.RegisterFrame(rootFrame, "AppFrame");
                // The frame uses the user's first preferred language.
                rootFrame.Language = ApplicationLanguages.Languages[0];

                if (args.PreviousExecutionState == ApplicationExecutionState.Terminated)
                {
                    // Restore the saved session state only when appropriate
                    try
                    {
                        // Saved state is reused only after the system terminated the app. A failed
                        // restore leaves the frame empty, so the first page is shown.
                        await SuspensionManager.RestoreAsync();
                    }
                    catch (SuspensionManagerException)
                    {
                        // Something went wrong restoring state.
                        // Assume there is no state and continue
                    }
                }

                // add commands for preferences and privacy policy
                SettingsPane settingsPane = SettingsPane.GetForCurrentView();
                // This is subscribed only when the frame is created, so the commands are added
                // once per window.
                settingsPane.CommandsRequested += App_CommandsRequested;

                // Place the frame in the current Window
                Window.Current.Content = rootFrame;
            }

            // The frame is still empty here when there was no restore or the restore found no
            // saved navigation.
            if (rootFrame.Content == null)
            {
                // When the navigation stack isn't restored navigate to the first page,
                // configuring the new page by passing required information as a navigation
                // parameter

                if (!rootFrame.Navigate(typeof(InspectionSummaryPage), "AllGroups"))
                {
                    throw new Exception("Failed to create initial page");
                }
            }

            // Ensure the current window is active
            Window.Current.Activate();
        }

        private void App_CommandsRequested(SettingsPane sender, SettingsPaneCommandsRequestedEventArgs args)
        {
            var cmd = new SettingsCommand("preferences", Strings.GetString("Preferences"), OpenPrefsPopup);
            args.Request.ApplicationCommands.Add(cmd);

            // The launch is not awaited, so the command returns before the browser opens.
            var policy = new SettingsCommand("privacy policy", Strings.GetString("PrivacyPolicy"), (handler) =>
            {
                Windows.System.Launcher.LaunchUriAsync(new Uri("http://inspection.example:8087/privacy"));
            });
            args.Request.ApplicationCommands.Add(policy);
        }

        /// <summary>
        /// Invoked when application execution is being suspended.  Application state is saved
        /// without knowing whether the application will be terminated or resumed with the contents
        /// of memory still intact.
        /// </summary>
        /// <param name="sender">The source of the suspend request.</param>
        /// <param name="e">Details about the suspend request.</param>
        private async void OnSuspending(object sender, SuspendingEventArgs e)
        {
            Notification.StartUpdate();

            // The deferral keeps the suspension open until the session file has been written.
            var deferral = e.SuspendingOperation.GetDeferral();
            await SuspensionManager.SaveAsync();
            deferral.Complete();
        }

        /// <summary>
        /// Opens a 370-wide settings flyout over the full window height, on the same edge as the
        /// system settings pane.
        /// </summary>
        static UICommandInvokedHandler OpenPrefsPopup = (IUICommand handler) =>
        {
            const double Width = 370;
            var bounds = Window.Current.Bounds;

            // Tapping outside does not close this popup.
            var settingsPopup = new Popup
            {
                IsLightDismissEnabled = false
            };

            #region Popup transition
            var popupTransitions = new TransitionCollection();

            // The slide-in transition comes from the same edge the settings pane uses.
            var paneTheme = SettingsPane.Edge == SettingsEdgeLocation.Right ?
                            EdgeTransitionLocation.Right :
                            EdgeTransitionLocation.Left;

            popupTransitions.Add(new PaneThemeTransition
            {
                Edge = paneTheme
            });

            settingsPopup.ChildTransitions = popupTransitions;
            #endregion

            var settingsContent = new SettingsFlyout();

            settingsPopup.Width = Width;
            settingsPopup.Height = bounds.Height;

            settingsContent.Width = Width;
            settingsContent.Height = bounds.Height;
            settingsPopup.Child = settingsContent;

            // The flyout is detached when the popup closes, so each open builds a fresh one.
            settingsPopup.Closed += (_1, _2) => settingsPopup.Child = null;

            // With the pane on the right, a 1366-wide window puts the popup at left 996; otherwise
            // it sits at 0.
            settingsPopup.SetValue(Canvas.LeftProperty, SettingsPane.Edge == SettingsEdgeLocation.Right ? (bounds.Width - Width) : 0);
            settingsPopup.SetValue(Canvas.TopProperty, 0);
            settingsPopup.IsOpen = true;
        };
    }
}
