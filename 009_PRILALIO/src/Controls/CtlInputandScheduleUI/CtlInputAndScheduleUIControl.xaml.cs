/*
 * Shows a collection of control inputs in a list grouped by their DeviceOwner property, and checks
 * a name typed into a row's TextBox when that box loses focus. TextBox_GotFocus saves the trimmed
 * text in _Name before editing starts, so TextBox_LostFocus can put it back when the new name is
 * blank or matches another enabled input. UpdateData supplies the list, and pressing Return moves
 * focus on as Tab would.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Security.AccessControl;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using PRILALIO.Networking;



namespace PRILALIO.Controls.CtlInputandScheduleUI
{
    public partial class CtlInputAndScheduleUIControl : UserControl
    {
        /// <summary>
        /// Collection shown in the list and searched by the name check; UpdateData replaces it.
        /// </summary>
        private ObservableCollection<ControlInput> _SystemControlInputsandSchedules;
        /// <summary>
        /// Trimmed text of the TextBox when it got focus; written back when an edit is rejected.
        /// </summary>
        private string _Name;

        public CtlInputAndScheduleUIControl()
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }

        public CtlInputAndScheduleUIControl(ObservableCollection<ControlInput>  ctlInputsandSchedules)
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            // With an empty collection the bound is -1, so no index is set.
            for (int i = 0; i < ctlInputsandSchedules.Count - 1; i++)  // There is an extra input (Templogical) so we need to decrement it by one, because it cannot be shown. 
            {
                ctlInputsandSchedules[i].Index = i;
            }       
            _SystemControlInputsandSchedules = ctlInputsandSchedules;
        }

        /// <summary>
        /// The name check in TextBox_LostFocus searches this same collection. Each call adds a
        /// DeviceOwner grouping to the default view of the new source.
        /// </summary>
        public void UpdateData(ObservableCollection<ControlInput> ctlInputsandSchedules)
        {
            _SystemControlInputsandSchedules = ctlInputsandSchedules;
            lvCtlInputsandSchedules.ItemsSource = _SystemControlInputsandSchedules;
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lvCtlInputsandSchedules.ItemsSource);
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("DeviceOwner");
            view.GroupDescriptions.Add(groupDescription);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(((TextBox)sender).Text.Trim()))
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("InputUIAdd_NameRequired"), Converters.UITextLookupConverter.GetText("InputUIAdd_Required_Field"), MessageBoxButton.OK);
                e.Handled = true;
                ((TextBox)sender).Text = _Name;
                ((TextBox)sender).Focus();
                return;
            }

            // Counts enabled inputs whose name equals the typed text, ignoring case and trimming
            // only the typed text. The count must exceed one to reject, so a single match, such as
            // the input being edited, is allowed. Disabled inputs never count.
            if (_SystemControlInputsandSchedules.Count(z => z.Name.ToUpper() == ((TextBox)sender).Text.ToUpper().Trim() && z.IsDisabled == false) > 1)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("InputUIAdd_NameUnique"), Converters.UITextLookupConverter.GetText("InputUIAdd_Unique_Name"), MessageBoxButton.OK);
                e.Handled = true;
                ((TextBox)sender).Text = _Name;
                ((TextBox)sender).Focus();
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            _Name = ((TextBox)sender).Text.Trim();
        }

        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                nextTabKey();
            }
        }

        /// <summary>
        /// Moves keyboard focus to the next element in tab order. Nothing happens when the focused
        /// element is not a UIElement.
        /// </summary>
        private void nextTabKey()
        {
            var focusedElement = Keyboard.FocusedElement as UIElement;
            if (focusedElement != null)
            {
                var tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                focusedElement.MoveFocus(tRequest);
            }
        }
    }
}
