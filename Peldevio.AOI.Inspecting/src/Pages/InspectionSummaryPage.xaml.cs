/*
 * Shows the home screen: a title and status texts from the shared InspectionLoader, the loader's
 * inspections as rows, and a pie chart and summary text from the reporting service. The page
 * subscribes to the loader's property and collection events on navigation, and drops them the
 * first time an event finds the page no longer shown. Search and Queue both stop the loader before
 * changing what it loads. Selecting a row opens InspectingPage with that inspection's Id.
 */
using Peldevio.AOI.Reporting;
using Peldevio.AOI.SPC;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Peldevio.AOI.Inspecting
{
    /// <summary>
    /// 首页：检查汇总、待检查队列、搜索。
    /// </summary>
    public sealed partial class InspectionSummaryPage : Page
    {
        /// <summary>
        /// 列表中的一行。
        /// </summary>
        public class InspectionRow
        {
            public InspectionViewModel Inspection { get; set; }

            /// <summary>
            /// Builds the row from the resource format with the Id, display name, barcodes,
            /// station, alarm count and NG count, in that order.
            /// </summary>
            public string Line
            {
                get
                {
                    var i = Inspection;
                    return string.Format(Strings.GetString("InspectionRowFormat"),
                        i.Id, i.DisplayName, i.Barcodes, i.Station, i.AlarmCountDisplay, i.NGCountDisplay);
                }
            }
        }

        /// <summary>
        /// Holds the message of the last failed summary load and is cleared on success; it is shown
        /// only when the loader has no error message of its own.
        /// </summary>
        string _summaryError;

        static InspectionLoader Loader
        {
            get { return InspectionLoader.Current; }
        }

        public InspectionSummaryPage()
        {
            this.InitializeComponent();

            SearchBox.Header = Strings.GetString("SearchHeader");
            SearchButton.Content = Strings.GetString("Search");
            QueueButton.Content = Strings.GetString("Queue");
            NoResultsText.Text = Strings.GetString("NoResults");
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            Loader.PropertyChanged += Loader_PropertyChanged;
            Loader.Inspections.CollectionChanged += Inspections_CollectionChanged;

            UpdateTexts();
            UpdateList();
            LoadSummary();
        }

        /// <summary>
        /// Reading IsShown has a side effect. When the page is no longer the frame's content, it
        /// unsubscribes both loader handlers, so the long-lived loader stops calling into a page
        /// that was left.
        /// </summary>
        bool IsShown
        {
            get
            {
                if (this.Frame != null && this.Frame.Content == this)
                    return true;

                Loader.PropertyChanged -= Loader_PropertyChanged;
                Loader.Inspections.CollectionChanged -= Inspections_CollectionChanged;
                return false;
            }
        }

        void Loader_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsShown)
                UpdateTexts();
        }

        void Inspections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsShown)
            {
                UpdateList();
                LoadSummary();
            }
        }

        void UpdateTexts()
        {
            var title = Settings.CustomizeTitle;
            // An empty custom title falls back to the localized app title, and the loader's title,
            // if any, is appended after a space.
            if (title == "")
                title = Strings.GetString("AppTitle");
            if (!string.IsNullOrEmpty(Loader.Title))
                title += " " + Loader.Title;

            TitleText.Text = title;
            WaitingText.Text = Loader.WaitingPCBs ?? "";
            ErrorText.Text = Loader.ErrorMessage ?? _summaryError ?? "";
            Busy.IsActive = Loader.IsBusy;
            NoResultsText.Visibility = Loader.NoSearchResults ? Visibility.Visible : Visibility.Collapsed;
        }

        void UpdateList()
        {
            // Rows are rebuilt as a new list on every change instead of binding to the live
            // collection.
            Inspections.ItemsSource = Loader.Inspections.Select(i => new InspectionRow { Inspection = i }).ToList();
        }

        async void LoadSummary()
        {
            try
            {
                // Counts are filtered by station only when the filter names exactly one station.
                // For example, "A, B" gives two entries and no station filter, while " A ," gives
                // one entry and station "A".
                var src = InspectionsSource.Empty;
                var stations = Settings.StationFilter.Split(',').Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
                if (stations.Length == 1)
                {
                    src.Station = stations[0].Trim();
                }

                var client = SPCContext.GetReportingService();
                // The four counts are requested one after another. Any failure skips the display
                // updates below and keeps the previous pie and text.
                var summary = new InspectionsSummary
                {
                    TotalCount = await client.GetTotalCountAsync(src),
                    AlarmedCount = await client.GetAlarmedCountAsync(src),
                    DefectCount = await client.GetDefectCountAsync(src),
                    IncomingCount = await client.GetIncomingCountAsync(src),
                };

                Pie.TotalCount = summary.TotalCount;
                Pie.NGCount = summary.DefectCount;
                Pie.PassOKCount = summary.PassOKCount;
                SummaryText.Text = string.Format(Strings.GetString("SummaryFormat"), summary.TotalCount,
                    summary.PassOKCount, summary.OKCount, summary.DefectCount, summary.IncomingCount);
                _summaryError = null;
            }
            catch (Exception ex)
            {
                _summaryError = ex.Message;
            }

            // Runs on both paths, so the error text shows the outcome of this load.
            UpdateTexts();
        }

        /// <summary>
        /// Blank search text does nothing. Otherwise the queue is stopped first and the search does
        /// not restart it.
        /// </summary>
        async void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            var text = SearchBox.Text;
            if (string.IsNullOrWhiteSpace(text))
                return;

            await Loader.Stop();
            await Loader.LoadByIdOrBarcodeAsync(text);
        }

        /// <summary>
        /// Returns to queue mode: stop, empty the list, clear the search title, then start again.
        /// </summary>
        async void QueueButton_Click(object sender, RoutedEventArgs e)
        {
            await Loader.Stop();
            Loader.Clear();
            Loader.Title = "";
            Loader.Start();
        }

        void Inspections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var row = Inspections.SelectedItem as InspectionRow;
            if (row != null)
            {
                this.Frame.Navigate(typeof(InspectingPage), row.Inspection.Id);
            }
        }
    }
}
