/*
 * Shows the settings for one schedule action and lets the user pick which control output the
 * action drives. The constructor taking a `PRILALIOObject` and a `ScheduleAction` does all the
 * setup. It refreshes the action's zone info, gathers every enabled output from the `PDXDSPs` and
 * `CT16Ss` lists into the action's `ControlOutputs`, fills the combo box sorted by name, and binds
 * the view to the action. When the delay box loses focus, the `ActionDelay` event fires.
 * `OnOffConverter` maps a bool to 0 or 1 and back for bindings.
 */
namespace PRILALIO.Controls.ScheduleUI
{
    using PRILALIO;
    using PRILALIO.Converters;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Markup;
    using Telerik.Windows.Controls;

    public partial class AddActionOutputControl : UserControl
    {
        private PRILALIOObject _PRILALIO;
        private ScheduleAction _ScheduleAction;

        /// <summary>
        /// Leaves both fields null and never hooks the delay box's `LostFocus`, so `ActionDelay` is
        /// never raised from an instance built this way.
        /// </summary>
        public AddActionOutputControl()
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            this.InitializeComponent();
        }

        public AddActionOutputControl(PRILALIOObject prilalio, ScheduleAction scheduleaction)
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            this.InitializeComponent();
            this._PRILALIO = prilalio;
            this._ScheduleAction = scheduleaction;
            // The action's zone info is refreshed from the current zone list before the output
            // list is rebuilt.
            this._ScheduleAction.updateZoneInfoList(this._PRILALIO.Zones);
            // Outputs from `PDXDSP` units come first, then `CT16S` units; disabled outputs are
            // left out, so they cannot be picked.
            ObservableCollection<ControlOutput> controlOutputs = new ObservableCollection<ControlOutput>();
            foreach (PDXDSP iddsp2 in this._PRILALIO.PDXDSPs)
            {
                foreach (ControlOutput controloutput2 in iddsp2.ControlOutputs)
                {
                    if (!controloutput2.IsDisabled)
                    {
                        controlOutputs.Add(controloutput2);
                    }
                }
            }
            foreach (CT16S ct16s in this._PRILALIO.CT16Ss)
            {
                foreach (ControlOutput controloutput2 in ct16s.ControlOutputs)
                {
                    if (!controloutput2.IsDisabled)
                    {
                        controlOutputs.Add(controloutput2);
                    }
                }
            }
            // The action keeps this list in device order; only the combo box below sees it sorted.
            this._ScheduleAction.ControlOutputs = controlOutputs;
            this.radComboOutputs.ItemsSource = from co in controlOutputs orderby co.Name select co;
            // Bindings in the view resolve against the action, so edits go straight onto it.
            base.DataContext = this._ScheduleAction;
            this.txtActionDelay.LostFocus += new RoutedEventHandler(this.ActionDelaySec_LostFocus);
       }

        /// <summary>
        /// Raised with an empty `EventArgs` when the delay box loses focus; it is null when nothing
        /// subscribes, hence the check before raising.
        /// </summary>
        public event ActionDelayDelegate ActionDelay;

        private void ActionDelaySec_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ActionDelay != null)
            {
                ActionDelay(this, new EventArgs());
            }
        }

        /// <summary>
        /// Return acts like Tab and moves focus to the next control.
        /// </summary>
        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.nextTabKey();
            }
        }

        private void nextTabKey()
        {
            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
            // The focused element may not be a `UIElement`, or nothing may have focus; in that
            // case nothing moves.
            UIElement focused = Keyboard.FocusedElement as UIElement;
            if (focused != null)
            {
                focused.MoveFocus(request);
            }
        }

        /// <summary>
        /// Only top-row and keypad digit keys, Backspace, Delete, arrows and Tab get through. Every
        /// other key is marked handled, so the box only takes digits from the keyboard.
        /// </summary>
        private void txtActionDelay_KeyDown(object sender, KeyEventArgs e)
        {
            bool isDigit = (e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);
            bool isEditKey = e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Left || e.Key == Key.Right ||
                e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Tab;
            if (!isDigit && !isEditKey)
            {
                e.Handled = true;
            }
        }

        public delegate void ActionDelayDelegate(object sender, EventArgs e);
    }

    /// <summary>
    /// A true value becomes 0 and false becomes 1; going back, only 0 gives true, so 1 or 5 both
    /// give false.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(int))]
    public class OnOffConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool on = (bool)value;
            if (on)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int v = (int)value;
            if (v == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
