using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRILALIO.Extensions;
using Telerik.Windows.Controls;

namespace PRILALIO.Controls.ScheduleUI
{
    /// <summary>
    /// The editor of a schedule action that plays an audio input into zones: the input, the zones
    /// and the delay.
    /// </summary>
    public partial class AddActionInputControl : UserControl
    {
        private PRILALIOObject _PRILALIO;
        private ScheduleAction _ScheduleAction;

        public delegate void ActionDelayDelegate(object sender, EventArgs e);
        public event ActionDelayDelegate ActionDelay;

        public AddActionInputControl(PRILALIOObject prilalio, ScheduleAction scheduleaction)
        {
            // The Telerik theme is application-wide and must be set before InitializeComponent
            // builds the controls.
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            _PRILALIO = prilalio;
            _ScheduleAction = scheduleaction;
            _ScheduleAction.updateZoneInfoList(_PRILALIO.Zones);
            // The action resolves its input's name from the enabled inputs.
            _ScheduleAction.AudioInputs = _PRILALIO.getEnabledAudioInputs;
            // OrderBy sorts for display only. The items are the action's own objects, so edits
            // made in the lists reach the action.
            radComboInputs.ItemsSource = _ScheduleAction.AudioInputs.OrderBy(i => i.Name);
            listViewZones.ItemsSource = _ScheduleAction.ZoneInfoList.OrderBy(zi => zi.Name);
            DataContext = _ScheduleAction;
        }

        private void chkSelectAllZones_Click(object sender, RoutedEventArgs e)
        {
            foreach (ScheduleAction.ZoneInfo zone in _ScheduleAction.ZoneInfoList)
                zone.IsSelected = ((CheckBox)sender).IsChecked.IsTrue();
        }

        private void txtActionDelay_LostFocus(object sender, RoutedEventArgs e)
        {
            // Raised on every loss of focus, whether or not the delay changed.
            if (ActionDelay != null)
                ActionDelay(this, new EventArgs());
        }

        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Key.Return and Key.Enter are the same value in WPF, so this is the Enter key.
            if (e.Key == Key.Return)
            {
                UIElement focused = Keyboard.FocusedElement as UIElement;
                if (focused != null)
                    focused.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// The delay box takes digits and the editing keys only.
        /// </summary>
        private void txtActionDelay_KeyDown(object sender, KeyEventArgs e)
        {
            // D0 to D9 and NumPad0 to NumPad9 are contiguous in the Key enum, so each range test
            // covers exactly the ten digit keys.
            e.Handled = !((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Left || e.Key == Key.Right ||
                e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Tab);
        }
    }
}
