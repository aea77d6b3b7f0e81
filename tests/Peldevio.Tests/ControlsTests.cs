/*
 * Tests the custom XAML controls and helpers one at a time, without starting the program: the
 * component image and mark panels, the layout panels, the summary pie, the template selector,
 * visual-state extensions, the shared zoom manager, bitmap decoding and the visual tree walk. Item
 * builds an inspection view model from LibraryTests' definitions and board and takes the first
 * alarmed component of one block; Png makes a solid red PNG to feed the image converters. Most
 * checks call Measure and Arrange by hand and then read sizes, transforms and brushes directly
 * from the built element tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Peldevio.AOI.Inspecting;
using Peldevio.AOI.SPC;
using Peldevio.Xaml.Controls;
using SixLabors.ImageSharp.PixelFormats;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using Xunit;
using IS = SixLabors.ImageSharp;

namespace Peldevio.Tests
{
    /// <summary>The controls, visual states, zoom, images and the visual tree walk.</summary>
    public class ControlsTests
    {
        /// <summary>
        /// Measuring against infinite space lets a panel report its natural size instead of being
        /// limited by the space offered.
        /// </summary>
        static readonly Size Infinite = new Size(double.PositiveInfinity, double.PositiveInfinity);

        static AlarmedComponentViewModel Item(int block) =>
            new InspectionViewModel(null, LibraryTests.Defs, LibraryTests.Board()).Blocks[block].AlarmedComponents[0];

        static byte[] Png(int w, int h)
        {
            using var img = new IS.Image<Rgba32>(w, h, new Rgba32(255, 0, 0, 255));
            var ms = new System.IO.MemoryStream();
            IS.ImageExtensions.SaveAsPng(img, ms);
            return ms.ToArray();
        }

        /// <summary>
        /// A brush that is not a SolidColorBrush makes the cast throw, which fails the test.
        /// </summary>
        static Color ColorOf(Brush brush) => ((SolidColorBrush)brush).Color;

        [Fact]
        public void ComponentImagePanel_Draws_Images_And_Alarm_Marks()
        {
            // With these constructor arguments the panel holds three images followed by one grid
            // of alarm marks, and the marks are filled red with no stroke, drawn at opacity 0.6.
            var item = Item(0);
            var panel = new ComponentImagePanel(false, true, 1.0) { AlarmedItem = item };
            var images = panel.Children.Take(3).Cast<Image>().ToList();
            Assert.Equal(4, panel.Children.Count);
            Assert.Equal(new[] { 1000.0, 60, 10 }, images.Select(i => i.Width));
            Assert.Same(item.Image.ImageSource, images[1].Source);
            Assert.Equal(100 - 30, ((CompositeTransform)images[1].RenderTransform).TranslateX);
            var grid = (Grid)panel.Children[3];
            var paths = grid.Children.Cast<Path>().ToList();
            Assert.Equal(2, paths.Count);
            Assert.IsType<GeometryGroup>(paths[1].Data);
            Assert.All(paths, p => Assert.True(ColorOf(p.Fill).Equals(Colors.Red) && p.Stroke == null));
            Assert.Equal(0.6, grid.Opacity);
            panel.Measure(Infinite);
            Assert.Equal(41, panel.DesiredSize.Width, 6);
            Assert.Equal(21, panel.DesiredSize.Height, 6);

            // With different flags and a fourth argument of false, the mark becomes a single red
            // outline without fill, and the panel wants 1000 by 500.
            var stroked = new ComponentImagePanel(false, false, 0, false) { AlarmedItem = item };
            var path = (Path)((Grid)stroked.Children.Last()).Children.Single();
            Assert.True(ColorOf(path.Stroke).Equals(Colors.Red) && path.Fill == null);
            stroked.Measure(Infinite);
            Assert.Equal(new Size(1000, 500), stroked.DesiredSize);
            // Clearing AlarmedItem removes every child rather than leaving stale images behind.
            stroked.AlarmedItem = null;
            Assert.Empty(stroked.Children);
        }

        [Fact]
        public void Panels_Measure_And_Arrange()
        {
            var mark = new ComponentMarkPanel { AlarmedItem = Item(1) };
            var template = new DataTemplate();
            mark.ItemTemplate = template;
            // The panel wraps the item in one ContentPresenter, which takes the panel's
            // ItemTemplate after the template is set.
            var presenter = (ContentPresenter)mark.Children.Single();
            Assert.Same(template, presenter.ContentTemplate);
            mark.Measure(new Size(500, 500));
            mark.Arrange(new Rect(0, 0, 500, 500));
            var group = (TransformGroup)presenter.RenderTransform;
            Assert.Equal(5, ((TranslateTransform)group.Children[0]).Y);
            Assert.Equal(90, ((RotateTransform)group.Children[1]).Angle);
            var item = Item(1);
            // The board is fitted uniformly into 500 by 500 and centred, and the presenter's
            // horizontal middle and top land on the item's scaled position; for a 1000 by 500
            // board, for example, scale is 0.5 and the vertical offset is 0.5 × (500 − 250) = 125.
            var scale = Math.Min(500 / item.Block.Inspection.Width, 500 / item.Block.Inspection.Height);
            Assert.Equal(new Point(scale * item.X + 0.5 * (500 - item.Block.Inspection.Width * scale), scale * item.Y + 0.5 * (500 - item.Block.Inspection.Height * scale)),
                new Point(LayoutInformation.GetLayoutSlot(presenter).X + 0.5 * presenter.DesiredSize.Width, LayoutInformation.GetLayoutSlot(presenter).Y));

            // Adds n empty Borders to the panel and returns them so their slots and sizes can be
            // read after layout.
            Border[] Kids(Panel p, int n) { var a = Enumerable.Range(0, n).Select(_ => new Border()).ToArray(); foreach (var b in a) p.Children.Add(b); return a; }
            var zoomed = new ComponentZoomdInView();
            var zk = Kids(zoomed, 2);
            zoomed.Measure(new Size(100, 50));
            zoomed.Arrange(new Rect(0, 0, 100, 50));
            // ComponentZoomdInView gives every child the whole arranged area, so both children end
            // up 100 by 50.
            Assert.All(zk, k => Assert.Equal(new Size(100, 50), k.RenderSize));

            var uniform = new UniformGrid();
            var uk = Kids(uniform, 4);
            uniform.Measure(new Size(400, 100));
            // Empty Borders want no height; without ItemMaxWidth the desired width is the full 400
            // available, and with it 4 × 50 = 200.
            Assert.Equal(new Size(400, 0), uniform.DesiredSize);
            uniform.ItemMaxWidth = 50;
            uniform.Measure(new Size(400, 100));
            Assert.Equal(new Size(200, 0), uniform.DesiredSize);
            uniform.Arrange(new Rect(0, 0, 400, 100));
            // Children are laid out side by side every 50 from 0, each getting the full height of
            // 100 from the arrange rectangle.
            Assert.Equal(new[] { 0.0, 50, 100, 150 }, uk.Select(k => LayoutInformation.GetLayoutSlot(k).X));
            Assert.All(uk, k => Assert.Equal(new Size(50, 100), k.RenderSize));
            var emptyGrid = new UniformGrid();
            emptyGrid.Measure(new Size(400, 100));
            // A grid with no children wants 0 by 0.
            Assert.Equal(new Size(0, 0), emptyGrid.DesiredSize);

            var clip = new ClipBorder();
            var ck = Kids(clip, 2);
            ck[1].Visibility = Visibility.Collapsed;
            clip.Measure(new Size(80, 60));
            clip.Arrange(new Rect(0, 0, 80, 60));
            Assert.Equal(new Rect(0, 0, 80, 60), clip.Clip.Rect);
            // The clip matches the arranged 80 by 60, and the collapsed child gets no size at all.
            Assert.Equal((new Size(80, 60), new Size(0, 0)), (ck[0].RenderSize, ck[1].RenderSize));
        }

        [Fact]
        public void SummaryPie_Draws_Slices_And_OK_Percent()
        {
            // Slices are pass OK 5, OK 10 − 2 − 5 = 3 and NG 2; the text shows (10 − 2) / 10 = 80
            // and "%" as separate runs.
            var pie = new SummaryPie { TotalCount = 10, NGCount = 2, PassOKCount = 5 };
            pie.Measure(new Size(200, 200));
            pie.Arrange(new Rect(0, 0, 200, 200));
            var root = (Grid)pie.Content;
            Assert.Equal(new[] { SummaryPie.PassOKBrush, SummaryPie.OKBrush, SummaryPie.NGBrush }, root.Children.OfType<Path>().Select(p => p.Fill));
            Assert.Equal(new[] { "80", "%" }, root.Children.OfType<TextBlock>().Single().Inlines.Cast<Run>().Select(r => r.Text));
            // With no NG the NG slice is left out and the text becomes 100; with a total of 0 the
            // pie draws nothing.
            pie.NGCount = 0;
            Assert.Equal(2, root.Children.OfType<Path>().Count());
            Assert.Equal("100", ((Run)root.Children.OfType<TextBlock>().Single().Inlines[0]).Text);
            pie.TotalCount = 0;
            Assert.Empty(root.Children);
        }

        [Fact]
        public void ByTypeDataTemplateSelector_Finds_Template_By_Type_Name()
        {
            var (t1, t2) = (new DataTemplate(), new DataTemplate());
            var selector = new ByTypeDataTemplateSelector { Resources = new ResourceDictionary() };
            selector.Resources.MergedDictionaries.Add(new ResourceDictionary { [typeof(string).FullName] = t1 });
            var parent = new Grid();
            parent.Resources[typeof(int).FullName] = t2;
            var container = new Border();
            parent.Children.Add(container);
            // Templates are looked up by the item type's full name, first in the selector's own
            // resources, merged dictionaries included, and then in the container's ancestors,
            // where the parent Grid holds the int template.
            Assert.Same(t1, selector.SelectTemplate("text", null));
            Assert.Same(t2, selector.SelectTemplate(5, container));
            // A double has no template anywhere and a null item has no type, so both give null.
            Assert.Null(selector.SelectTemplate(5.0, container));
            Assert.Null(selector.SelectTemplate(null, container));
        }

        [Fact]
        public void StateManagers_Set_Visual_States()
        {
            var control = new UserControl();
            var group = new VisualStateGroup();
            foreach (var name in new[] { "ZoomInState", "ZoomOutState", "Busy" })
                group.States.Add(new VisualState { Name = name });
            VisualStateManager.GetVisualStateGroups(control).Add(group);
            // Before any state has been set the control already counts as zoomed in.
            Assert.True(control.IsZoomIn());
            control.ZoomOut();
            Assert.True(control.IsZoomOut() && group.CurrentState.Name == "ZoomOutState");
            // ZoomFlip toggles between the two zoom states, and each call moves the group's
            // current state to match.
            control.ZoomFlip();
            Assert.True(control.IsZoomIn() && group.CurrentState.Name == "ZoomInState");
            control.ZoomFlip();
            Assert.Equal("ZoomOutState", group.CurrentState.Name);
            // StateManager stores the name it set and moves the group into the state of that name.
            StateManager.SetCurrentState(control, "Busy");
            Assert.Equal(("Busy", "Busy"), (StateManager.GetCurrentState(control), group.CurrentState.Name));
        }

        [Fact]
        public void ZoomManager_Commands_And_Limits()
        {
            // ZoomManager.Current is shared across tests, so the finally block brings the value
            // back to 1.
            var zoom = ZoomManager.Current;
            var changed = new List<string>();
            zoom.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            try
            {
                // Zooming out until the command refuses to run finds the lower limit, 0.25.
                while (zoom.ZoomOutCommand.CanExecute(null))
                    zoom.ZoomOutCommand.Execute(null);
                Assert.Equal(0.25, zoom.ZoomValue);
                // Five zoom-in steps from 0.25 reach the upper limit 4, where ZoomIn can no longer
                // execute but ZoomOut still can.
                for (var i = 0; i < 5; i++)
                    zoom.ZoomInCommand.Execute(null);
                Assert.Equal(4, zoom.ZoomValue);
                Assert.True(!zoom.ZoomInCommand.CanExecute(null) && zoom.ZoomOutCommand.CanExecute(null));
                // The text is the value as a percentage with one decimal, so 4 gives "400.0%" in
                // en-US.
                LibraryTests.InCulture("en-US", () => Assert.Equal("400.0%", zoom.ZoomText));
                Assert.Contains("ZoomText", changed);
                Assert.True(RelayCommand.Create<IEnumerable<int>>(_ => { }, l => l.Count() == 0).CanExecute(new List<int>()));
                // For an int command, a null parameter makes CanExecute return false.
                Assert.False(RelayCommand.Create<int>(_ => { }, i => i != 0).CanExecute(null));
            }
            finally
            {
                // Two ZoomOut calls take 4 back to 1, the value asserted after the block.
                zoom.ZoomOut();
                zoom.ZoomOut();
            }
            Assert.Equal(1, zoom.ZoomValue);
        }

        [Fact]
        public void Logo_Keeps_Its_Path()
        {
            Assert.StartsWith("F1 M 102,31", Logo.Qubit200x200.ToString());
        }

        [Fact]
        public async Task Images_Decode_Mask_And_Place()
        {
            var png = Png(4, 8);
            var bmp = await BytesToBitmap.ConvertAsync(png);
            // Both decoders keep the PNG's pixel size of 4 by 8.
            Assert.Equal((4, 8), (bmp.PixelWidth, bmp.PixelHeight));
            var wb = await BytesToBitmap.ConvertWriteableBitmapAsync(png);
            Assert.Equal((4, 8), (wb.PixelWidth, wb.PixelHeight));

            var masked = (WriteableBitmap)await BytesToBitmap.ConvertWithMaskAsync(png);
            // Four bytes per pixel and 4 pixels per row make 16 bytes per row.
            var px = new byte[4 * 8 * 4];
            masked.PixelBuffer.AsStream().Read(px, 0, px.Length);
            // Offset y × 16 + 4 × 3 + 3 is the alpha byte of the last pixel in row y; the mask
            // fades over the top two and bottom two rows as 0, 127, 255 and is fully opaque in
            // between.
            Assert.Equal(new[] { 0, 127, 255, 255, 255, 255, 127, 0 }, Enumerable.Range(0, 8).Select(y => (int)px[y * 16 + 4 * 3 + 3]));
            // Byte 2 of the first pixel in rows 0 to 2 follows the same 0, 127, 255 ramp, so the
            // colour byte of the red image is scaled by the mask.
            Assert.Equal(new[] { 0, 127, 255 }, Enumerable.Range(0, 3).Select(y => (int)px[y * 16 + 2]));

            // The 4 by 8 image at scale 2 becomes 8 by 16 and is centred on (50, 40): X = 50 − 8 /
            // 2 = 46 and Y = 40 − 16 / 2 = 32.
            var item = await ImageItem.CreateAsync(50, 40, 0, 2, png);
            var t = (TranslateTransform)item.Transform;
            Assert.Equal((8.0, 16.0, 46.0, 32.0), (item.Width, item.Height, t.X, t.Y));
            // A nonzero angle puts a RotateTransform ahead of the same translation, which keeps X
            // at 46.
            var rotated = (TransformGroup)(await ImageItem.CreateAsync(50, 40, 30, 2, png)).Transform;
            Assert.Equal(30, ((RotateTransform)rotated.Children[0]).Angle);
            Assert.Equal(46, ((TranslateTransform)rotated.Children[1]).X);
        }

        [Fact]
        public void VisualTree_Children_And_Descendants()
        {
            var (leaf1, leaf2) = (new TextBlock(), new TextBlock());
            var border = new Border { Child = leaf1 };
            var stack = new StackPanel();
            stack.Children.Add(leaf2);
            var root = new Grid();
            root.Children.Add(border);
            root.Children.Add(stack);
            Assert.Equal(new DependencyObject[] { border, stack }, root.GetChildren());
            // GetChildren returns only direct children in order, while GetDescendants goes depth
            // first, so each child comes just before its own descendants.
            Assert.Equal(new DependencyObject[] { border, leaf1, stack, leaf2 }, root.GetDescendants());
            Assert.Empty(leaf1.GetChildren());
        }
    }
}
