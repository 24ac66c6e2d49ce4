/*
 * Runs a parametric EQ editor: a ListView of band rows bound to Data.EQControls next to a graph
 * control that shares the same ParametricEQGraphUCData instance. An edit in a row first finds the
 * row it came from by walking up the visual tree to its ListViewItem, and stores that row's index
 * in _ListIndex. The change handlers then recompute that band through CalculatePoints, redraw the
 * summed curve and raise ReDrawLine for listeners. The bypass-all checkbox recomputes every band
 * and also raises BypassSet. Three value converters at the end turn the band's type label into
 * enable flags and a type index for the XAML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using System.Linq;
using Telerik.Windows.Controls;
using System.Globalization;
using PRILALIO.Controls;
using PRILALIO;

namespace PRILALIO.Controls
{
    public partial class ParametricEQMonoUC : UserControl, IDisposable
    {
        /// <summary>
        /// Shared model: the same instance is passed to the point calculator, the graph control and
        /// the list bindings, so changes made through any of them are seen by the others.
        /// </summary>
        public ParametricEQGraphUCData Data;
        /// <summary>
        /// Holds the frequency RadNumericUpDown that last got focus; a non-null value tells
        /// rnumFrequency_MouseLeftButtonDown to park focus elsewhere and clear it.
        /// </summary>
        private object _UC;
        private ParametricEQGraphUC parametricEQGraphUC1;
        /// <summary>
        /// True while a RadNumericUpDown holds mouse capture taken in a GotFocus handler; whichever
        /// handler releases the capture clears it.
        /// </summary>
        private bool _isMouseCaptured;
        /// <summary>
        /// These six fields keep delegates for the row handlers; Dispose sets them back to null.
        /// </summary>
        private System.EventHandler<Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs> _myFreq_ValueChanged;
        private System.EventHandler<Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs> _myBootCut_ValueChanged;
        private System.Windows.RoutedEventHandler _myFrequency_GotFocus;
        private System.Windows.Input.MouseButtonEventHandler _myFrequency_MouseLeftButtonDown;
        private System.Windows.RoutedEventHandler _myBoostCut_GotFocus;
        private System.Windows.RoutedEventHandler _myWidth_GotFocus;
        private PRILALIO.Controls.ParametricEQMonoGraph.CalculatePoints _pointCalculator;
        /// <summary>
        /// Row index of the band being edited; -1 means no row has been resolved yet, and every
        /// recalculation handler skips its work while it is negative.
        /// </summary>
        private int _ListIndex = -1;

        /// <summary>
        /// Parameterless constructor: sets up the model, calculator and graph but not DataContext
        /// or ItemsSource, which UC_Loaded assigns later.
        /// </summary>
        public ParametricEQMonoUC()
        {

            InitializeComponent();
            Data = new ParametricEQGraphUCData();
            // The calculator is built from the curve point collection and sample rate of the same
            // Data object the graph receives below.
            _pointCalculator = new PRILALIO.Controls.ParametricEQMonoGraph.CalculatePoints(Data.CurvePoints, Data.SampleRate);
            parametricEQGraphUC1 = new ParametricEQGraphUC(Data);
            GraphHolder.Children.Add(parametricEQGraphUC1);
            // Forwards redraw requests from the embedded graph through ReDrawLine_Graph, so
            // listeners get them with this control as sender.
            parametricEQGraphUC1.ReDrawLine_graph += ReDrawLine_Graph;
        }

        public delegate void BypassAllDelegate(object sender, EventArgs e);
        /// <summary>
        /// Raised by BypassAll_Checked after every band has been recomputed with the new bypass-all
        /// state.
        /// </summary>
        public event BypassAllDelegate BypassSet;
        public delegate void ReDrawLineDelegate(object sender, EventArgs e);
        /// <summary>
        /// Raised after any band recalculation and whenever the embedded graph asks for a redraw.
        /// </summary>
        public event ReDrawLineDelegate ReDrawLine;

        /// <summary>
        /// Main constructor: a null pdata gets a fresh model. The header casts expect the list view
        /// to be a GridView with TextBlock headers in columns 0 to 6; any other layout throws
        /// InvalidCastException.
        /// </summary>
        public ParametricEQMonoUC(ParametricEQGraphUCData pdata, string headerNumber, string headerType, string headerSlope, string headerFrequency, string headerWidth, string headerBoost, string headerBypass, string bypassAll)
        {
            InitializeComponent();
            if (pdata == null)
            {
                Data = new ParametricEQGraphUCData();
            }
            else
            {
                Data = pdata;
            }
            this.DataContext = Data;
            this.lstEQData.ItemsSource = Data.EQControls;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[0].Header).Text = headerNumber;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[0].Header).FontSize = 16;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[1].Header).Text = headerType;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[1].Header).FontSize = 16;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[2].Header).Text = headerSlope;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[2].Header).FontSize = 16;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[3].Header).Text = headerFrequency;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[3].Header).FontSize = 16;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[4].Header).Text = headerWidth;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[4].Header).FontSize = 16;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[5].Header).Text = headerBoost;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[5].Header).FontSize = 16;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[6].Header).Text = headerBypass;
            ((TextBlock)((GridView)this.lstEQData.View).Columns[6].Header).FontSize = 16;
            this.txtBypassAll.Text = bypassAll;
            this.txtBypassAll.FontSize = 16;
            // Built after Data is settled, so the calculator and graph use the caller's model and
            // not a fresh one.
            _pointCalculator = new ParametricEQMonoGraph.CalculatePoints(Data.CurvePoints, Data.SampleRate);
            parametricEQGraphUC1 = new ParametricEQGraphUC(Data);
            parametricEQGraphUC1.ReDrawLine_graph += ReDrawLine_Graph;
            GraphHolder.Children.Add(parametricEQGraphUC1);
            _myFreq_ValueChanged = new EventHandler<Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs>(rnumFrequency_ValueChanged);
            _myBootCut_ValueChanged = new EventHandler<Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs>(rnumBoostCut_ValueChanged);
            _myFrequency_GotFocus = new System.Windows.RoutedEventHandler(rnumFrequency_GotFocus);
            _myFrequency_MouseLeftButtonDown = new System.Windows.Input.MouseButtonEventHandler(rnumFrequency_MouseLeftButtonDown);
            _myBoostCut_GotFocus = new System.Windows.RoutedEventHandler(rnumBoostCut_GotFocus);
            _myWidth_GotFocus = new System.Windows.RoutedEventHandler(rnumWidth_GotFocus);
            // Restores the checkbox from the stored model so the UI matches a model passed in by
            // the caller.
            BypassAll.IsChecked = Data.BypassAll;
        }

        /// <summary>
        /// The finalizer only runs Dispose, which clears delegate fields and holds no other
        /// resources.
        /// </summary>
        ~ParametricEQMonoUC()
        {
            Dispose();
        }

        public void Dispose()
        {
            _myFreq_ValueChanged = null;
            _myBootCut_ValueChanged = null;
            _myFrequency_GotFocus = null;
            _myFrequency_MouseLeftButtonDown = null;
            _myBoostCut_GotFocus = null;
            _myWidth_GotFocus = null;
        }

        /// <summary>
        /// A left click inside a frequency box finds the clicked row's index by climbing from
        /// OriginalSource to the enclosing ListViewItem, then undoes the state set up by
        /// rnumFrequency_GotFocus.
        /// </summary>
        private void rnumFrequency_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Used to get the index of the ListView that was clicked - very important!!!
            DependencyObject item = (DependencyObject)e.OriginalSource;
            while (item != null)
            {
                if (item is ListViewItem)
                {
                    break;
                }

                // Traverse up the tree
                item = VisualTreeHelper.GetParent(item);
            }
            // A click that isn't inside any row container leaves _ListIndex as it was.
            if (item == null) return;
            // IndexFromContainer returns -1 for an element it doesn't recognise as a container,
            // and the handlers below then skip recalculation.
            _ListIndex = lstEQData.ItemContainerGenerator.IndexFromContainer(item);
            RadNumericUpDown rnud = (RadNumericUpDown)sender;
            // When UC != null it(Frequency) will not need the value changed (first selected after) but the Lost Focus
            if (_UC != null)
            {
                // When a focus from rnumFrequency_GotFocus is pending, focus moves to this control
                // and then to DummyTextBox, and _UC is cleared so this happens only once per
                // focus.
                this.Focus();
                _UC = null;
                DummyTextBox.Focus();
            }
            // Releases the capture taken on focus; in WPF, until it is released all mouse input
            // keeps going to that numeric box.
            if (_isMouseCaptured)
            {
                _isMouseCaptured = false;
                ((RadNumericUpDown)sender).ReleaseMouseCapture();
                DummyTextBox.Focus();
            }
        }

        /// <summary>
        /// On focus the frequency box records its row, remembers itself in _UC and captures the
        /// mouse. Marking the event handled stops it bubbling to lstEQData_GotFocus.
        /// </summary>
        private void rnumFrequency_GotFocus(object sender, RoutedEventArgs e)
        {
            // Used to get the index of the ListView that was clicked - very important!!!
            // If removed select first listview item needed to get into the numericupdown
            DependencyObject item = (DependencyObject)e.OriginalSource;
            while (item != null)
            {
                if (item is ListViewItem)
                {
                    break;
                }

                // Traverse up the tree
                item = VisualTreeHelper.GetParent(item);
            }
            if (item == null) return;
            _ListIndex = lstEQData.ItemContainerGenerator.IndexFromContainer(item);
            RadNumericUpDown rnud = (RadNumericUpDown)sender;
            _UC = sender;
            _isMouseCaptured = true;
            ((RadNumericUpDown)sender).CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// Same row lookup and mouse capture as the frequency box, but it keeps no _UC and leaves
        /// the event unhandled, so it can still bubble.
        /// </summary>
        private void rnumBoostCut_GotFocus(object sender, RoutedEventArgs e)
        {
            // Used to get the index of the ListView that was clicked - very important!!!
            DependencyObject item = (DependencyObject)e.OriginalSource;
            while (item != null)
            {
                if (item is ListViewItem)
                {
                    break;
                }

                // Traverse up the tree
                item = VisualTreeHelper.GetParent(item);
            }
            if (item == null) return;
            _ListIndex = lstEQData.ItemContainerGenerator.IndexFromContainer(item);
            RadNumericUpDown rnud = (RadNumericUpDown)sender;
            _isMouseCaptured = true;
            ((RadNumericUpDown)sender).CaptureMouse();
        }

        /// <summary>
        /// Width only takes capture and does no row lookup, so it relies on _ListIndex already
        /// having been set by the row focus handler or by another cell.
        /// </summary>
        private void rnumWidth_GotFocus(object sender, RoutedEventArgs e)
        {
            RadNumericUpDown rnud = (RadNumericUpDown)sender;
            _isMouseCaptured = true;
            ((RadNumericUpDown)sender).CaptureMouse();
        }

        /// <summary>
        /// A frequency change first releases any pending mouse capture, then adapts the box's step
        /// and precision to the new value, then recomputes the band.
        /// </summary>
        void rnumFrequency_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            if (_isMouseCaptured)
            {
                _isMouseCaptured = false;
                ((RadNumericUpDown)sender).ReleaseMouseCapture();
                DummyTextBox.Focus();
            }
            RadNumericUpDown rnum = (RadNumericUpDown)sender;
            // Step ladder by frequency, for example 150 gives 0 decimals and a step of 5, 2500
            // gives a step of 50, and 50 gives 2 decimals and a step of 1. The last branch is
            // reached only at 10000 or more, because 5000 to 9999 matches the branch before it. A
            // null value matches no branch and keeps the current settings.
            if (rnum.Value < 100 && rnum.Value != null) { rnum.NumberDecimalDigits = 2; rnum.SmallChange = 1; }
            else if (rnum.Value >= 100 && rnum.Value < 200 && rnum.Value != null) { rnum.NumberDecimalDigits = 0; rnum.SmallChange = 5; }
            else if (rnum.Value >= 200 && rnum.Value < 400 && rnum.Value != null) { rnum.NumberDecimalDigits = 0; rnum.SmallChange = 10; }
            else if (rnum.Value >= 400 && rnum.Value < 500 && rnum.Value != null) { rnum.NumberDecimalDigits = 0; rnum.SmallChange = 15; }
            else if (rnum.Value >= 500 && rnum.Value < 1000 && rnum.Value != null) { rnum.NumberDecimalDigits = 0; rnum.SmallChange = 20; }
            else if (rnum.Value >= 1000 && rnum.Value < 2000 && rnum.Value != null) { rnum.NumberDecimalDigits = -2; rnum.SmallChange = 30; rnum.IsInteger = true;}
            else if (rnum.Value >= 2000 && rnum.Value < 3000 && rnum.Value != null) { rnum.NumberDecimalDigits = 0; rnum.SmallChange = 50; }
            else if (rnum.Value >= 3000 && rnum.Value < 4000 && rnum.Value != null) { rnum.NumberDecimalDigits = 0; rnum.SmallChange = 60; }
            else if (rnum.Value >= 4000 && rnum.Value < 5000 && rnum.Value != null) { rnum.NumberDecimalDigits = 0; rnum.SmallChange = 75; }
            else if (rnum.Value >= 5000 && rnum.Value < 10000 && rnum.Value != null) { rnum.NumberDecimalDigits = 0; rnum.SmallChange = 100; }
            else if (rnum.Value >= 5000 && rnum.Value != null ) { rnum.NumberDecimalDigits = 0; rnum.SmallChange = 200; }
            // Skipped when no row is resolved, which guards the EQControls indexer against -1.
            if (_ListIndex >= 0)
            {
                // The first edit of a band marks it as shown and bumps the shown counter once;
                // later edits find RecMoveShow already true and don't count it again.
                if (!Data.EQControls[_ListIndex].RecMoveShow)
                {
                    Data.EQControls[_ListIndex].RecMoveShow = true;
                    Data.NumberOfRectanglesShown = Data.NumberOfRectanglesShown + 1;
                }
                // Recomputes only the edited band, then the summed curve from Data, then tells
                // listeners to repaint.
                _pointCalculator.CalculateEQPoints(_ListIndex, Data);
                _pointCalculator.DrawEQSum(Data);
                if (ReDrawLine != null)
                    ReDrawLine(this, new EventArgs());
            }
        }
        /// <summary>
        /// A gain change follows the same path as frequency: mark the band shown on its first edit,
        /// recompute it, redraw the sum and notify. It does no capture handling.
        /// </summary>
        void rnumBoostCut_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            if (_ListIndex >= 0)
            {
                if (!Data.EQControls[_ListIndex].RecMoveShow)
                {
                    Data.EQControls[_ListIndex].RecMoveShow = true;
                    Data.NumberOfRectanglesShown = Data.NumberOfRectanglesShown + 1;
                }
                _pointCalculator.CalculateEQPoints(_ListIndex, Data);
                _pointCalculator.DrawEQSum(Data);
                if (ReDrawLine != null)
                    ReDrawLine(this, new EventArgs());
            }
        }

        /// <summary>
        /// Slope, type, width and per-band bypass changes recompute the current row without
        /// touching RecMoveShow, so a band only starts counting as shown after a frequency or gain
        /// edit or on load.
        /// </summary>
        private void SlopeComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (this._ListIndex >= 0)
            {
                _pointCalculator.CalculateEQPoints(_ListIndex, Data);
                _pointCalculator.DrawEQSum(Data);
                if (ReDrawLine != null)
                    ReDrawLine(this, new EventArgs());
            }
        }

        private void TypeComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (this._ListIndex >= 0)
            {
                _pointCalculator.CalculateEQPoints(_ListIndex, Data);
                _pointCalculator.DrawEQSum(Data);
                if (ReDrawLine != null)
                    ReDrawLine(this, new EventArgs());
            }
        }

        private void Width_ValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            if (this._ListIndex >= 0)
            {
                _pointCalculator.CalculateEQPoints(_ListIndex, Data);
                _pointCalculator.DrawEQSum(Data);
                if (ReDrawLine != null)
                    ReDrawLine(this, new EventArgs());
            }
        }

        /// <summary>
        /// Focus landing anywhere in a row sets _ListIndex, so later edits through the slope, type,
        /// width and bypass controls apply to that row.
        /// </summary>
        private void lstEQData_GotFocus(object sender, RoutedEventArgs e)
        {
            // Used to get the index of the ListView that was clicked - very important!!!
            DependencyObject item = (DependencyObject)e.OriginalSource;
            while (item != null)
            {
                if (item is ListViewItem)
                {
                    break;
                }

                // Traverse up the tree
                item = VisualTreeHelper.GetParent(item);
            }
            if (item == null) return;
            _ListIndex = lstEQData.ItemContainerGenerator.IndexFromContainer(item);
        }

        /// <summary>
        /// Serves both check states: a null IsChecked counts as unchecked.
        /// </summary>
        private void BypassAll_Checked(object sender, RoutedEventArgs e)
        {
            if (BypassAll.IsChecked == true) { Data.BypassAll = true; }
            else { Data.BypassAll = false; }
            // Every band index in Data.EQPoints is recomputed, not only shown ones, because
            // bypass-all changes each band's result; the sum is drawn once, after the loop.
            for (int j = 0; j < Data.EQPoints.Count(); j++)
            {
                _pointCalculator.CalculateEQPoints(j, Data);
            }
            _pointCalculator.DrawEQSum(Data);
            // BypassSet is raised before ReDrawLine, so bypass listeners see the new state before
            // the repaint.
            if (BypassSet != null)
                BypassSet(this, new EventArgs());
            if (ReDrawLine != null)
                ReDrawLine(this, new EventArgs());
        }

        /// <summary>
        /// Per-row bypass applies to the row in _ListIndex, which must already have been set by a
        /// focus handler.
        /// </summary>
        private void Bypass_Checked(object sender, RoutedEventArgs e)
        {
            if (this._ListIndex >= 0)
            {
                _pointCalculator.CalculateEQPoints(_ListIndex, Data);
                _pointCalculator.DrawEQSum(Data);
                if (ReDrawLine != null)
                    ReDrawLine(this, new EventArgs());
            }
        }
        /// <summary>
        /// Relays the graph's redraw request with this control as the sender.
        /// </summary>
        private void ReDrawLine_Graph(object sender, EventArgs e)
        {
            if (ReDrawLine != null)
                ReDrawLine(this, new EventArgs());
        }
        /// <summary>
        /// Loading binds the list and DataContext again, which covers the parameterless
        /// constructor. It then counts shown bands and computes their points before drawing
        /// anything.
        /// </summary>
        private void UC_Loaded(object sender, RoutedEventArgs e)
        {
            this.lstEQData.ItemsSource = Data.EQControls;
            this.DataContext = this.Data;
            int i = 0;
            // Example: with bands 0 and 2 marked RecMoveShow, the counter goes up by 2 and points
            // are computed for indexes 0 and 2 only. The counter adds to whatever value Data
            // already held.
            foreach (ParametricEQControls peqc in Data.EQControls)
            {
                if (peqc.RecMoveShow)
                {
                    Data.NumberOfRectanglesShown++;
                    _pointCalculator.CalculateEQPoints(i, Data);
                }
                i++;
            }
            // With no shown bands, neither the first sum line nor the summed curve is drawn and no
            // ReDrawLine is raised.
            if (Data.NumberOfRectanglesShown > 0)
            {
                parametricEQGraphUC1.DrawFirstSumLine();
                _pointCalculator.DrawEQSum(Data);
                if (ReDrawLine != null)
                    ReDrawLine(this, new EventArgs());
            }
        }

    }  // Class
}  // Namespace

namespace PRILALIO.Controls
{
    #region ---------  Needed in xaml for changing enable on slope and width  ------
    /// <summary>
    /// Compares the label's full ToString text, including the item type prefix, with either of the
    /// two Bell labels: Bell gives false and every other value gives true.
    /// </summary>
    [ValueConversion(typeof(string), typeof(bool))]
    public class slopeEnableConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value makes both comparisons fail, so null gives true.
            string val = (string)value;
            if (val == "Telerik.Windows.Controls.RadComboBoxItem: Bell" || val == "Telerik.Windows.Controls.RadComboBoxItem: 钟形")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// One-way only: ConvertBack returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
    /// <summary>
    /// Inverse of slopeEnableConverter: the two Bell labels give true and anything else, null
    /// included, gives false.
    /// </summary>
    [ValueConversion(typeof(string), typeof(bool))]
    public class widthEnableConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string val = (string)value;
            if (val == "Telerik.Windows.Controls.RadComboBoxItem: Bell" || val == "Telerik.Windows.Controls.RadComboBoxItem: 钟形")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
    /// <summary>
    /// Maps the type label text to an index: the Bell labels give 0, the High Shelf labels give 1,
    /// and everything else gives 2.
    /// </summary>
    [ValueConversion(typeof(string), typeof(int))]
    public class typeConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string val = (string)value;
            if (val == "Telerik.Windows.Controls.RadComboBoxItem: Bell" || val == "Telerik.Windows.Controls.RadComboBoxItem: 钟形")
            {
                return 0;
            }
            else if (val == "Telerik.Windows.Controls.RadComboBoxItem: High Shelf" || val == "Telerik.Windows.Controls.RadComboBoxItem: 高架形")
            {
                return 1;
            }
            else
            {
                // Unknown or null labels fall through to 2, the same index as Low Shelf.
                return 2;
            }
        }

        /// <summary>
        /// The reverse mapping only ever returns the English labels: 0 gives Bell, 1 gives High
        /// Shelf, and any other integer gives Low Shelf. A value that isn't a boxed int throws
        /// InvalidCastException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int val = (int)value;
            if (val == 0)
            {
                return "Telerik.Windows.Controls.RadComboBoxItem: Bell";
            }
            if (val == 1)
            {
                return "Telerik.Windows.Controls.RadComboBoxItem: High Shelf";
            }
            else
            {
                return "Telerik.Windows.Controls.RadComboBoxItem: Low Shelf";
            }
        }
        #endregion
    }
    #endregion
}
