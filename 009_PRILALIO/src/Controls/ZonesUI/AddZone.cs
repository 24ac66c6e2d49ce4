/*
 * Dialog for naming a zone: the TextBox edits the Zone passed in. Save closes with a true
 * DialogResult only when the name is not empty and no zone already in the PRILALIO object's Zones
 * has it, compared without case. Cancel closes with false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace PRILALIO.Controls.ZonesUI
{
    /// <summary>
    /// Interaction logic for AddZone.xaml
    /// </summary>
    public partial class AddZone : Window
    {
        /// <summary>
        /// Zone being named; it is also the window's DataContext.
        /// </summary>
        private Zone _Zone;
        /// <summary>
        /// Supplies the Zones list that Save checks for duplicate names.
        /// </summary>
        private PRILALIOObject _PRILALIO;
        public AddZone()
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }

        /// <summary>
        /// Save reads _PRILALIO.Zones, so it works only after this constructor. The bound zone's Name is
        /// edited directly through the TextBox binding.
        /// </summary>
        public AddZone(PRILALIOObject prilalio, Zone zone)
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            _PRILALIO = prilalio;
            _Zone = zone;
            DataContext = _Zone;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtZone.Focus();
        }

        private void radButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void radButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // IsNullOrEmpty does not trim, so text of only spaces passes this check and goes on to
            // the name comparison.
            if (string.IsNullOrEmpty(txtZone.Text))
            {
                MessageBox.Show(Converters.UITextLookupConverter.GetText("Wizard_S4_ZoneRequired"), Converters.UITextLookupConverter.GetText("Wizard_S4_Required_Field"), MessageBoxButton.OK);
                return;
            }
            // Example: with an existing zone "Stage", typing "stage" gives a count of 1 and shows
            // the unique-name message, while "Stage 2" gives 0 and closes the dialog.
            if (_PRILALIO.Zones.Count(z => z.Name.ToUpper() == txtZone.Text.ToUpper()) == 0)
            {
                DialogResult = true;
                this.Close();  
            }
            else
                MessageBox.Show(Converters.UITextLookupConverter.GetText("Wizard_S4_ZoneUnique"), Converters.UITextLookupConverter.GetText("Wizard_S4_Unique_Name"), MessageBoxButton.OK);                
        }
    }
}
