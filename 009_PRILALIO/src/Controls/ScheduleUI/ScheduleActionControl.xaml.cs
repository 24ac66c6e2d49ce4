/*
 * Edits a schedule action's zone selection and delay. The action's zone list is refreshed from the
 * program's zones and shown sorted by name, and the control's bindings read the action through
 * DataContext. The select-all box and each zone check box change selections and then call
 * updateZoneInfoList again with the program's zones. Leaving the delay box raises ActionDelay, and
 * its KeyDown filter limits typed keys to digits and editing keys.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRILALIO.SystemControl.Classes;
using PRILALIO.Extensions;
using Telerik.Windows.Controls;
using System.Linq;

namespace PRILALIO.Controls.ScheduleUI
{
    public partial class AddActionEMReset : UserControl
    {
        #region Events
        public delegate void ActionDelayDelegate(object sender, EventArgs e);
        /// <summary>
        /// Raised each time the delay box loses focus, whether or not its text changed. Only the
        /// two-argument constructor wires it up.
        /// </summary>
        public event ActionDelayDelegate ActionDelay;
        #endregion

        private PRILALIOObject _PRILALIO;
        private ScheduleAction _ScheduleAction;

        #region Constructor / Destructors
        /// <summary>
        /// This constructor leaves _PRILALIO and _ScheduleAction null, so the zone handlers need
        /// the other constructor.
        /// </summary>
        public AddActionEMReset()
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();

        }

        public AddActionEMReset(PRILALIOObject prilalio, ScheduleAction scheduleaction)
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();

            _PRILALIO = prilalio;
            _ScheduleAction = scheduleaction;

            // The zone list is refreshed before binding so it reflects the program's current
            // zones.
            _ScheduleAction.updateZoneInfoList(_PRILALIO.Zones);

            // OrderBy gives the view a sorted sequence rather than the list itself, so the view is
            // not told about items later added to or removed from ZoneInfoList.
            listViewZones.ItemsSource = _ScheduleAction.ZoneInfoList.OrderBy(zi => zi.Name);

            this.DataContext = _ScheduleAction;

            this.txtActionDelay.LostFocus += new RoutedEventHandler(ActionDelaySec_LostFocus);
        }

        #endregion

        #region Event Handlers
        #region ListView zones
           private void chkSelectAllZones_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.IsTrue())
            {
                // Every zone in the action's list is set to the select-all box's state.
                foreach (ScheduleAction.ZoneInfo zi in _ScheduleAction.ZoneInfoList)
                {
                    zi.IsSelected = true;
                }
            }
            else
            {
                foreach (ScheduleAction.ZoneInfo zi in _ScheduleAction.ZoneInfoList)
                {
                    zi.IsSelected = false;
                }
            }

            // Resyncs the list with the program's zones after the selection change, as the
            // constructor does.
            _ScheduleAction.updateZoneInfoList(_PRILALIO.Zones);
        }

           private void CheckBox_Click(object sender, RoutedEventArgs e)
           {
               // Each single zone click resyncs the list with the program's zones in the same way.
               _ScheduleAction.updateZoneInfoList(_PRILALIO.Zones);
           }

           private void ActionDelaySec_LostFocus(object sender, RoutedEventArgs e)
           {
               if (ActionDelay != null)
               {
                   ActionDelay(this, new EventArgs());
               }

           }


       #endregion

        #region Enter key
        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                nextTabKey();
        }

        /// <summary>
        /// Moves keyboard focus to the next tab stop; nothing happens when no element has focus.
        /// </summary>
        private void nextTabKey()
        {
            TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);

            UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
            if (keyboardFocus != null)
                keyboardFocus.MoveFocus(tRequest);
        }

        private void txtActionDelay_KeyDown(object sender, KeyEventArgs e)
        {
            // Only top-row and keypad digits, Backspace, Delete, arrows and Tab get through KeyDown.
            // Pasted text and keys that KeyDown never sees are not filtered, so the value can still
            // hold non-digits or be empty.
            if ((e.Key != Key.D0) && (e.Key != Key.D1) && (e.Key != Key.D2) && (e.Key != Key.D3) && (e.Key != Key.D4) &&
                    (e.Key != Key.D5) && (e.Key != Key.D6) && (e.Key != Key.D7) && (e.Key != Key.D8) && (e.Key != Key.D9) &&
                    (e.Key != Key.NumPad0) && (e.Key != Key.NumPad1) && (e.Key != Key.NumPad2) && (e.Key != Key.NumPad3) &&
                    (e.Key != Key.NumPad4) && (e.Key != Key.NumPad5) && (e.Key != Key.NumPad6) && (e.Key != Key.NumPad7) &&
                    (e.Key != Key.NumPad8) && (e.Key != Key.NumPad9) && (e.Key != Key.Back) && (e.Key != Key.Delete) &&
                    (e.Key != Key.Left) && (e.Key != Key.Right) && (e.Key != Key.Up) && (e.Key != Key.Down) && (e.Key != Key.Tab))
            {
                // Marking the key handled stops it from reaching the text box.
                e.Handled = true;
            }
        }
        #endregion
        #endregion
    }
}
