/*
 * Drives the check of one board's alarmed items. Navigation passes an inspection Id, the page
 * finds or loads that inspection, and an InspectingManager tracks the current item. Whenever the
 * manager's current item changes, Update rewrites every text, the barcode box and the defect
 * buttons, and then ShowImage rebuilds the image panel at the shared zoom. Defect-button
 * selection, barcode entry and the keypad all lead into CheckInAsync, which records the verdict.
 * When the whole board is checked it commits and leaves; otherwise it advances. The _updating flag
 * keeps the page's own refill of the defect list from being taken as the operator's choice.
 */
using Peldevio.AOI.SPC;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;

namespace Peldevio.AOI.Inspecting
{
    /// <summary>
    /// 检查页：逐个检查一块板的报警元件。
    /// </summary>
    public sealed partial class InspectingPage : Page
    {
        /// <summary>
        /// Stays null if the Id was neither in the loader's list nor loadable; _manager is then
        /// never created, which is why the handlers test _manager for null.
        /// </summary>
        InspectionViewModel _inspection;
        InspectingManager _manager;
        /// <summary>
        /// True only while Update refills the defect list, so any selection change raised during
        /// the refill is not treated as a check-in.
        /// </summary>
        bool _updating;

        public InspectingPage()
        {
            this.InitializeComponent();

            BarcodeBox.Header = Strings.GetString("Barcode");
            PrevButton.Content = Strings.GetString("Previous");
            NextButton.Content = Strings.GetString("Next");
            ZoomInButton.Content = Strings.GetString("ZoomIn");
            ZoomOutButton.Content = Strings.GetString("ZoomOut");
            DeleteButton.Content = Strings.GetString("Delete");
            BackButton.Content = Strings.GetString("Back");
            // The zoom buttons run the shared ZoomManager commands, so zoom changes reach this
            // page only through ZoomManager_PropertyChanged.
            ZoomInButton.Command = ZoomManager.Current.ZoomInCommand;
            ZoomOutButton.Command = ZoomManager.Current.ZoomOutCommand;

            this.KeyDown += InspectingPage_KeyDown;
        }

        protected override async void OnNavigatedTo(NavigationEventArgs e)
        {
            // Uses Convert.ToInt64 rather than a cast, so the Id is accepted whether it arrives as
            // a long or in another convertible form.
            var id = Convert.ToInt64(e.Parameter);
            var loader = InspectionLoader.Current;
            _inspection = loader.Inspections.FirstOrDefault(i => i.Id == id);
            if (_inspection == null)
            {
                // 恢复会话后：先停下队列（免得重复加载），再按 Id 加载
                var wasAuto = loader.IsAutoMode;
                await loader.Stop();
                try
                {
                    // The list is searched again after Stop, because the queue may have added the
                    // inspection meanwhile. Only if it is still absent is it loaded through a new
                    // SPCContext. It is added to the list once, so later lookups by Id find it.
                    _inspection = loader.Inspections.FirstOrDefault(i => i.Id == id)
                        ?? await InspectionLoader.LoadInspectionByIdAsync(new SPCContext(), id);
                    if (_inspection != null && !loader.Inspections.Contains(_inspection))
                        loader.Inspections.Add(_inspection);
                }
                catch (Exception ex)
                {
                    // A load failure is shown in the board text and leaves _inspection null.
                    BoardText.Text = ex.Message;
                }

                // The queue is restarted only if it was in auto mode before, so a queue that was
                // already stopped stays stopped.
                if (wasAuto)
                    loader.Start();
                // With nothing found the page returns before creating a manager, so the
                // navigation, check and key handlers do nothing; Back and Delete still run their
                // own checks.
                if (_inspection == null)
                    return;
            }

            _manager = new InspectingManager(_inspection);
            // Only CurrentComponent changes refresh the page; other manager properties are
            // ignored.
            _manager.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == "CurrentComponent")
                    Update();
            };
            // The ZoomManager is shared and outlives this page, so its handler unsubscribes itself
            // the first time it fires after the page is no longer the frame's content.
            ZoomManager.Current.PropertyChanged += ZoomManager_PropertyChanged;

            Update();
        }

        void ZoomManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Frame == null || this.Frame.Content != this)
            {
                ZoomManager.Current.PropertyChanged -= ZoomManager_PropertyChanged;
                return;
            }

            // Only a change of the zoom value re-renders, and the image panel is rebuilt rather
            // than rescaled.
            if (e.PropertyName == "ZoomValue")
                ShowImage();
        }

        void Update()
        {
            var current = _manager.CurrentComponent;
            var items = _manager.AlarmedItemsView;

            _updating = true;

            BoardText.Text = string.Format("{0}  {1}  {2}", _inspection.DisplayName, _inspection.Barcodes, _inspection.Station);
            // Shows the 1-based position, the total count and how many items are not yet checked.
            // For example, CurrentPosition 2 of 10 items with 4 unchecked gives the arguments 3,
            // 10 and 4.
            ProgressText.Text = string.Format(Strings.GetString("ProgressFormat"), items.CurrentPosition + 1, items.Count,
                items.Cast<AlarmedItemViewModel>().Count(i => !InspectionState.IsChecked(i.State)));
            ItemText.Text = current == null ? "" : current.NameWithBlock;
            // Each alarm type is listed once and mapped through the inspection's defect
            // definitions.
            AlarmTypesText.Text = current == null ? "" :
                string.Join(", ", current.AlarmTypes.Distinct().Select(_inspection.DefectDefinitions.Get));
            // Defects are shown, in their display form, only when the raw Defects string is
            // non-empty.
            DefectsText.Text = current == null || string.IsNullOrEmpty(current.Defects) ? "" : current.DisplayDefects;

            var barcode = current as BarcodeViewModel;
            // The box appears only for a barcode item the reader did not recognize, so the
            // operator can type its value; for any other item it is collapsed and emptied.
            BarcodeBox.Visibility = barcode != null && !barcode.IsRecognized ? Visibility.Visible : Visibility.Collapsed;
            BarcodeBox.Text = barcode == null ? "" : barcode.Value ?? "";

            // Flattens the manager's grouped defect view into one plain list of buttons, in group
            // order.
            Defects.ItemsSource = _manager.DefectsView.CollectionGroups.Cast<ICollectionViewGroup>()
                .SelectMany(g => g.GroupItems).Cast<DefectButtonItem>().ToList();

            _updating = false;

            ShowImage();
        }

        void ShowImage()
        {
            // A new panel is built on every call, so it picks up the current blink, fill and zoom
            // settings.
            var panel = new ComponentImagePanel(Settings.EnableBlinkAlarms, Settings.EnableFillAlarms, ZoomManager.Current.ZoomValue);
            panel.AlarmedItem = _manager.CurrentComponent;

            ImageHost.Children.Clear();
            ImageHost.Children.Add(panel);
            ZoomText.Text = ZoomManager.Current.ZoomText;
        }

        /// <summary>
        /// Records the item as the verdict for the current component and then recomputes the state
        /// of the whole inspection. A fully checked board is committed and the page leaves.
        /// Otherwise the manager moves on; Update is called directly only when Next returns false,
        /// and in every other case the page relies on the CurrentComponent notification wired in
        /// OnNavigatedTo.
        /// </summary>
        async Task CheckInAsync(DefectButtonItem item)
        {
            if (_manager == null || item == null)
                return;

            _manager.CheckIn(item);

            if (_inspection.UpdateState().IsChecked())
            {
                await InspectionLoader.Current.CommitAsync(_inspection);
                GoBack();
            }
            else if (!_manager.Next())
            {
                Update();
            }
        }

        void GoBack()
        {
            if (this.Frame.CanGoBack)
                this.Frame.GoBack();
            else
                this.Frame.Navigate(typeof(InspectionSummaryPage), "AllGroups");
        }

        /// <summary>
        /// Skipped while Update refills the list. A null selection, or one that is not a defect
        /// button, makes CheckInAsync return at once.
        /// </summary>
        async void Defects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_updating)
                await CheckInAsync(Defects.SelectedItem as DefectButtonItem);
        }

        /// <summary>
        /// Writes the typed text into the barcode item and checks the item OK as soon as the value
        /// is valid. The equality test stops the loop in which Update sets the box text itself,
        /// because that text already matches the stored value.
        /// </summary>
        async void BarcodeBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var barcode = _manager == null ? null : _manager.CurrentComponent as BarcodeViewModel;
            if (barcode == null || BarcodeBox.Text == (barcode.Value ?? ""))
                return;

            barcode.Value = BarcodeBox.Text;
            if (barcode.IsValid)
                await CheckInAsync(_manager.OKItem);
        }

        /// <summary>
        /// Plus checks the current item OK and minus checks it NG, the arrows move without
        /// checking, and digits 1 to 9 pick defect buttons by number. For example, Number3 gives
        /// Number3 - Number1 + 1 = 3.
        /// </summary>
        async void InspectingPage_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (_manager == null)
                return;

            switch (e.Key)
            {
                case VirtualKey.Add:
                    await CheckInAsync(_manager.OKItem);
                    break;
                case VirtualKey.Subtract:
                    await CheckInAsync(_manager.NGItem);
                    break;
                case VirtualKey.Left:
                    _manager.MoveToPrevious();
                    break;
                case VirtualKey.Right:
                    _manager.MoveToNext();
                    break;
                default:
                    if (e.Key >= VirtualKey.Number1 && e.Key <= VirtualKey.Number9)
                        await CheckInAsync(_manager.GetDefectButtonItemByNum(e.Key - VirtualKey.Number1 + 1));
                    break;
            }
        }

        void PrevButton_Click(object sender, RoutedEventArgs e)
        {
            if (_manager != null)
                _manager.MoveToPrevious();
        }

        void NextButton_Click(object sender, RoutedEventArgs e)
        {
            if (_manager != null)
                _manager.MoveToNext();
        }

        /// <summary>
        /// Deletes the inspection through the loader and leaves the page; this still works when no
        /// manager was created.
        /// </summary>
        async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (_inspection == null)
                return;

            await InspectionLoader.Current.DeleteAsync(_inspection);
            GoBack();
        }

        void BackButton_Click(object sender, RoutedEventArgs e)
        {
            GoBack();
        }
    }
}
