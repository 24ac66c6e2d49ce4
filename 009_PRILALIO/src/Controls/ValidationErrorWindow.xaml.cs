/*
 * Shows a PRILALIO.Validation in a window by making it the DataContext, so the XAML bindings read
 * from it. Both constructors set the Telerik Summer theme before InitializeComponent, and the
 * button handler closes the window.
 */
using System.Windows;
using Telerik.Windows.Controls;
using System.Windows.Controls;

namespace PRILALIO.Controls
{
    /// <summary>
    /// Interaction logic for ValidationError.xaml
    /// </summary>
    public partial class ValidationErrorWindow : Window
    {
        PRILALIO.Validation Validation;

        /// <summary>
        /// Leaves Validation and DataContext unset, so the bindings have no source.
        /// </summary>
        public ValidationErrorWindow()
        {
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
        }

        public ValidationErrorWindow(PRILALIO.Validation validation)
        {
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            Validation = validation;
            DataContext = Validation;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
