using System.Reflection;
using System.Windows;
using PRILALIO.Converters;

namespace PRILALIO.SystemControl.Windows
{
    /// <summary>
    /// The program's name and version, and whether the connected server is licensed.
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by the caller before ShowDialog.
        /// </summary>
        public bool IsLicensed { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            AssemblyName program = Assembly.GetExecutingAssembly().GetName();
            txtProduct.Text = program.Name;
            txtVersion.Text = UITextLookupConverter.GetText("About_Version") + " " + program.Version;
            txtLicensed.Text = UITextLookupConverter.GetText(IsLicensed ? "About_Licensed" : "About_Not_Licensed");
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
