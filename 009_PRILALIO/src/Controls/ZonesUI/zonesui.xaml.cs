/*
 * A WPF user control for editing the zone list of a PRILALIOObject. It adds zones with generated
 * unique names, deletes the selected zone, creates one zone per output, and picks which outputs
 * each zone holds. The zone ListView is bound to _PRILALIO.Zones, and after construction, add and
 * delete every zone's Index is rewritten to match its row. Selecting a zone refreshes its
 * OutputInfoList from _PRILALIO.Outputs, and the select-all and output checkboxes act on that
 * selected zone. Zone and output name edits are checked on focus loss against the text saved on
 * focus gain, and hiding the control validates all zones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using PRILALIO.Converters;


namespace PRILALIO.Controls.ZonesUI
{
    public partial class ZonesUIControl : UserControl
    {
        #region "Declaration"
        /// <summary>
        /// Set only by the PRILALIOObject constructor; the parameterless constructor leaves it null, and
        /// the handlers that read it then fail.
        /// </summary>
        PRILALIO.PRILALIOObject _PRILALIO;
        /// <summary>
        /// Holds a zone name box's text from when it gained focus, so TextBox_LostFocus can put it
        /// back when the edit is blank or a duplicate.
        /// </summary>
        string _Name;
        public delegate void ErrorDelegate(object sender, EventArgs e);
        /// <summary>
        /// Raised from UserControl_IsVisibleChanged when the control is hidden and at least one
        /// zone fails validation.
        /// </summary>
        public event ErrorDelegate ErrorReceived;
        /// <summary>
        /// Holds an output name box's text from when it gained focus, so TxtOutput_LostFocus can
        /// restore or derive a name from it.
        /// </summary>
        string _OutputName;
        #endregion

        public ZonesUIControl()
        {
            // ApplicationTheme is static, so this sets the Telerik theme for the whole
            // application, not just this control.
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }

        public ZonesUIControl(PRILALIOObject prilalio)
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();

            // Set the PRILALIO instance = to the instance sent in
            this._PRILALIO = prilalio;

            // Bind the data to the ZonesUI control
            this.DataContext = _PRILALIO;

            // Bind zone list view to Zones collection
            listViewZones.ItemsSource = _PRILALIO.Zones;

            // Select last Zone
            if (_PRILALIO.Zones.Count > 0)
            {
                // Selects the last zone, e.g. three zones give index 2.
                listViewZones.SelectedIndex = _PRILALIO.Zones.Count - 1;
            }
            // Index mirrors each zone's position, e.g. zones A, B, C get 0, 1, 2; add and delete
            // repeat this loop so positions stay in step.
            for (int i = 0; i < _PRILALIO.Zones.Count; i++)
            {
                _PRILALIO.Zones[i].Index = i;
            }
        }

        /// <summary>
        /// Moves keyboard focus to the next element in tab order; does nothing when the focused
        /// element is not a UIElement.
        /// </summary>
        private void nextTabKey()
        {
            var tRequest = new TraversalRequest(FocusNavigationDirection.Next);
            var keyboardFocus = Keyboard.FocusedElement as UIElement;
            if (keyboardFocus != null)
                keyboardFocus.MoveFocus(tRequest);
        }

        /// <summary>
        /// Function to find if output name exists
        /// </summary>
        /// <param name="name">output name</param> 
        private bool findName(string name, ObservableCollection<PRILALIO.Zone> PSs)
        {
            // Exact, case-sensitive comparison over the whole collection with no early exit; an
            // empty collection returns false.
            bool b = false;
            foreach (PRILALIO.Zone ps in PSs)
            {
                if (name == ps.Name)
                {
                    b = true;
                }
            }
            return b;
        }

        private void radButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            PRILALIO.Zone z = new Zone("");
            // Tries suffixes 1, 2, 3… after the looked-up prefix until findName finds no match, so
            // gaps are reused: with only "<prefix>2" present, "<prefix>1" is chosen; with 1 and 2
            // present, 3 is chosen.
            int ind = 1;
            String text = Converters.UITextLookupConverter.GetText("Zone_Zone") + " ";
            String name = text + ind.ToString();
            Boolean c = true;
            while (c)
            {
                c = findName(name, _PRILALIO.Zones);
                if (c)
                {
                    ind = ind + 1;
                    name = text + ind.ToString();
                }
            }
            // The name is set before the zone joins Zones, so the new zone is never compared
            // against itself.
            z.Name = name;

            // Inititalize Zone OutputInfoList collection
            z.updateOutputInfoList(_PRILALIO.Outputs);

            // Add Zone to Zones collection
            _PRILALIO.Zones.Add(z);

            // Select Zone
            if (_PRILALIO.Zones.Count > 0)
            {
                // The Count check always passes after Add; the new last row is selected and
                // scrolled into view.
                listViewZones.SelectedIndex = _PRILALIO.Zones.Count - 1;
                listViewZones.ScrollIntoView(listViewZones.Items[_PRILALIO.Zones.Count - 1]);

            }
            for (int i = 0; i < _PRILALIO.Zones.Count; i++)
            {
                _PRILALIO.Zones[i].Index = i;
            }
        }

        private void radButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            // Make sure that a zone is actually selected
            if (listViewZones.SelectedIndex == -1)
            {
                // With nothing selected only a notice is shown; the reindex loop at the end still
                // runs.
                MessageBox.Show(Converters.UITextLookupConverter.GetText("Wizard_S4_Select_Zone_Message"), Converters.UITextLookupConverter.GetText("Wizard_S4_Delete_Zone"), MessageBoxButton.OK);
            }
            else
            {
                // The confirmation text ends with the selected zone's name so the user sees which
                // zone will go.
                MessageBoxResult result = MessageBox.Show(Converters.UITextLookupConverter.GetText("Wizard_S4_Zone_Delete_Message") + _PRILALIO.Zones[listViewZones.SelectedIndex].Name, Converters.UITextLookupConverter.GetText("Wizard_S4_Delete_Zone"), MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    // Find the zone in the Zones collection that matches user selection
                    // and remove it
                    int selectedIndex = listViewZones.SelectedIndex;
                    if (selectedIndex >= 0)
                    {
                        // Removal shifts later zones down one position, which is why the Index
                        // loop below follows.
                        _PRILALIO.Zones.Remove((PRILALIO.Zone)_PRILALIO.Zones[selectedIndex]);
                    }
                    // Turn off selection
                    listViewZones.SelectedIndex = -1;
                }
            }
            // Runs on every path, including a cancelled or refused delete.
            for (int i = 0; i < _PRILALIO.Zones.Count; i++)
            {
                _PRILALIO.Zones[i].Index = i;
            }
        }

        /// <summary>
        /// Refreshing on each selection keeps the selected zone's OutputInfoList in line with the
        /// current Outputs.
        /// </summary>
        private void listViewZones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listViewZones.SelectedIndex >= 0)
            {
                // Inititalize Zone OutputInfoList collection
                _PRILALIO.Zones[listViewZones.SelectedIndex].updateOutputInfoList(_PRILALIO.Outputs);
            }
            // The select-all box is cleared on every selection change, including when the
            // selection becomes -1.
            chkSelectAllZoneOutputs.IsChecked = false;
        }

        private void chkSelectAllZoneOutputs_Click(object sender, RoutedEventArgs e)
        {
            // Exception for No Zone selected
            if (listViewZones.SelectedIndex >= 0)
            {
                // IsChecked already reflects the click: true means the user just checked it, so
                // all outputs are selected and the tooltip offers the opposite action.
                if (((CheckBox)sender).IsChecked.Value)
                {
                    ((CheckBox)sender).ToolTip = Converters.UITextLookupConverter.GetText("Wizard_S4_Select_No_Outputs");
                    foreach (var outputInfo in _PRILALIO.Zones[listViewZones.SelectedIndex].OutputInfoList)
                    {
                        outputInfo.IsSelected = true;
                    }
                }
                else
                {
                    ((CheckBox)sender).ToolTip = Converters.UITextLookupConverter.GetText("Wizard_S4_Select_All_Outputs");
                    foreach (var outputInfo in _PRILALIO.Zones[listViewZones.SelectedIndex].OutputInfoList)
                    {
                        outputInfo.IsSelected = false;
                    }
                }
            }
            else
            {
                ((CheckBox)sender).IsChecked = false;
                ((CheckBox)sender).IsHitTestVisible = true;
                // Without a selected zone the click is undone before the warning, leaving the box
                // unchecked.
                MessageBox.Show(Converters.UITextLookupConverter.GetText("Wizard_S4_Select_Zone_Message"), Converters.UITextLookupConverter.GetText("Wizard_S4_Select_Zone"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when no zone is selected: warns and unchecks the clicked output box; with
            // a selection the click is left as is.
            if (listViewZones.SelectedIndex < 0 )
            {
                if (listViewZones.SelectedIndex == -1)
                {
                    MessageBox.Show(Converters.UITextLookupConverter.GetText("Wizard_S4_Select_Zone_Message"), Converters.UITextLookupConverter.GetText("Wizard_S4_Select_Zone"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    ((CheckBox)sender).IsChecked = false;
                    ((CheckBox)sender).IsHitTestVisible = true;
                }
            }
        }

        /// <summary>
        /// Creates a zone for each output. For example, three outputs with "Zone 2" already present
        /// add "Zone 1" selecting output 0 and "Zone 3" selecting output 2.
        /// </summary>
        private void radButton1To1_Click(object sender, RoutedEventArgs e)
        {
            for (int j = 0; j < _PRILALIO.Outputs.Count; j++)
            {

                // Uses a literal "Zone " prefix, not the looked-up text radButtonAdd_Click uses,
                // so the two can produce different names.
                String name = "Zone " + (j + 1);

                bool fd = false;
                for (int k = 0; k < _PRILALIO.Zones.Count; k++)
                {
                    if (name == _PRILALIO.Zones[k].Name)
                    {
                        fd = true;
                    }
                }
                // Existing names are skipped, so pressing the button again adds only zones whose
                // "Zone n" name is missing. Each new zone selects only output j, which assumes
                // OutputInfoList has one entry per output in _PRILALIO.Outputs order.
                if (!fd)
                {
                    PRILALIO.Zone z = new Zone(name);
                    z.updateOutputInfoList(_PRILALIO.Outputs);
                    z.OutputInfoList[j].IsSelected = true;
                    _PRILALIO.Zones.Add(z);
                }
            }
            // Selects the last zone; Index values are not renumbered here, and with no zones this
            // sets -1.
            listViewZones.SelectedIndex = _PRILALIO.Zones.Count - 1;
        }

        /// <summary>
        /// Work happens only when the control becomes hidden; becoming visible returns at once.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                return;
            }

            // When IsValidate is false, this one hide skips validation and re-arms the flag to
            // true for the next hide.
            if (GlobalVar.IsValidate)
            {

                // Collects results across all zones: any failing zone sets IsValid from its own
                // result and appends its errors, so messages appear in zone order.
                Validation val = new Validation();

                foreach (var item in _PRILALIO.Zones)
                {
                    Validation v = item.Validate();
                    if (!v.IsValid)
                    {
                        val.IsValid = v.IsValid;
                        foreach (string error in v.Errors)
                        {
                            val.Errors.Add(error);
                        }

                    }
                }

                if (!val.IsValid)
                {

                    // The dialog appears only with UseWizardValidation set, but ErrorReceived is
                    // raised either way.
                    if (_PRILALIO.UseWizardValidation)
                    {

                        ValidationErrorWindow victor = new ValidationErrorWindow(val);
                        victor.ShowDialog();
                    }

                    if (ErrorReceived != null)
                    {
                        ErrorReceived(this, new EventArgs());
                    }
                }
            }
            else
            {
                GlobalVar.IsValidate = true;
            }
        }

        #region "Events"
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Saves the text before editing starts, then selects the row holding this box so
            // SelectedIndex matches the zone being edited.
            _Name = ((TextBox)sender).Text;
            DependencyObject depObj = (DependencyObject)e.OriginalSource;

            // Walk up the visual tree until a ListViewItem object is found
            while (depObj != null && (depObj is ListViewItem) == false)
                depObj = VisualTreeHelper.GetParent(depObj);

            // A box outside any ListViewItem leaves the selection unchanged.
            if (depObj == null) return;

            // Get the index that corresponds to this ListViewItem
            int index = listViewZones.ItemContainerGenerator.IndexFromContainer(depObj);

            listViewZones.SelectedIndex = index;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {

            // Exception for blank strings OR if string has only whitespaces
            if (string.IsNullOrEmpty(((TextBox)sender).Text.Trim()))
            {
                // A blank or whitespace-only name restores the saved text and returns before the
                // duplicate check.
                MessageBox.Show(Converters.UITextLookupConverter.GetText("PSUIAdd_NameRequired"), Converters.UITextLookupConverter.GetText("PSUIAdd_Required_Field"), MessageBoxButton.OK);
                e.Handled = true;
                ((TextBox)sender).Text = _Name;
                return;
            }

            DependencyObject depObj = (DependencyObject)e.OriginalSource;

            // Walk up the visual tree until a ListViewItem object is found
            while (depObj != null && (depObj is ListViewItem) == false)
                depObj = VisualTreeHelper.GetParent(depObj);

            if (depObj == null) return;

            // Get the index that corresponds to this ListViewItem
            int index = listViewZones.ItemContainerGenerator.IndexFromContainer(depObj);

            // The check is case-insensitive and skips the edited row's own index; e.g. renaming
            // row 1 to "zone a" while row 0 is "Zone A" counts as a duplicate.
            int i = 0;
            bool duplicate = false;
            foreach (PRILALIO.Zone z in _PRILALIO.Zones)
            {
                if (i != index && z.Name.ToUpper() == ((TextBox)sender).Text.ToUpper())
                {
                    duplicate = true;
                }
                i++;

            }

            if (duplicate)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("PSUIAdd_NameUnique"), Converters.UITextLookupConverter.GetText("PSUIAdd_Unique_Name"), MessageBoxButton.OK, MessageBoxImage.Hand);
                ((TextBox)sender).Text = _Name;
                ((TextBox)sender).Focus();
                // After restoring and refocusing, the saved name is cleared; the next GotFocus
                // stores it again.
                _Name = "";
            }
        }

        /// <summary>
        /// On Enter, moves selection to the row after the one holding the focused element, then
        /// moves focus to the next tab stop.
        /// </summary>
        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DependencyObject depObj = (DependencyObject)e.OriginalSource;

                // Walk up the visual tree until a ListViewItem object is found
                while (depObj != null && (depObj is ListViewItem) == false)
                    depObj = VisualTreeHelper.GetParent(depObj);

                if (depObj == null) return;

                // Get the index that corresponds to this ListViewItem
                int index = listViewZones.ItemContainerGenerator.IndexFromContainer(depObj);

                listViewZones.SelectedIndex = index + 1;

                nextTabKey();

            }
        }

        /// <summary>
        /// Like control_PreviewKeyUp, but finds the ListView that owns the item, so it works for
        /// any list whose rows contain the source element, not only listViewZones.
        /// </summary>
        private void control_PreviewKeyUp1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DependencyObject depObj = (DependencyObject)e.OriginalSource;

                // Walk up the visual tree until a ListViewItem object is found
                while (depObj != null && (depObj is ListViewItem) == false)
                    depObj = VisualTreeHelper.GetParent(depObj);

                if (depObj == null) return;

                // Find the ListView that holds this ListViewItem
                ListView listView = ItemsControl.ItemsControlFromItemContainer(depObj) as ListView;
                // An item not generated by an ItemsControl, or owned by a non-ListView one, is
                // ignored.
                if (listView == null) return;

                // Get the index that corresponds to this ListViewItem
                int index = listView.ItemContainerGenerator.IndexFromContainer(depObj);

                listView.SelectedIndex = index + 1;

                nextTabKey();

            }
        }

        private void TxtOutput_GotFocus(Object sender, RoutedEventArgs e)
        {
            // Stored so the output name can be restored or used as a base for a new name on focus
            // loss.
            _OutputName = ((TextBox)sender).Text;
        }

        private void TxtOutput_LostFocus(Object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty((sender as TextBox).Text.Trim()))
            {
                // A blank name shows a warning, restores the saved text and keeps focus in the
                // box.
                MessageBox.Show(Converters.UITextLookupConverter.GetText("Zones_NameRequired"), Converters.UITextLookupConverter.GetText("Zones_Required_Field"), MessageBoxButton.OK, MessageBoxImage.Hand);
                e.Handled = true;
                (sender as TextBox).Text = _OutputName;
                (sender as TextBox).Focus();

                return;
            }

            // Compares the trimmed, upper-cased text with every output name in the selected zone;
            // more than one match is needed, so a single entry with this name passes.
            if (((Zone)listViewZones.SelectedItem).OutputInfoList.Count(z => z.Output.Name.ToUpper() == (sender as TextBox).Text.ToUpper().Trim()) > 1)
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("Zones_NameUnique"), Converters.UITextLookupConverter.GetText("Zones_Unique_Name"), MessageBoxButton.OK, MessageBoxImage.Hand);
                e.Handled = true;

                ObservableCollection<PRILALIO.PRILALIOObject.OutputInfo> outputInfo = ((Zone)listViewZones.SelectedItem).OutputInfoList;

                // If no output still carries the saved name it is restored; otherwise a random
                // number from 0 to 99 is appended, e.g. "Out" becomes "Out42".
                if (outputInfo.Count(z => z.Output.Name.ToUpper() == _OutputName.ToUpper()) == 0)
                {
                    (sender as TextBox).Text = _OutputName;
                }
                else
                {
                    Random r = new Random();

                    (sender as TextBox).Text = _OutputName + r.Next(100);

                }

                (sender as TextBox).Focus();

            }
        }
        #endregion"events"
    }
}
