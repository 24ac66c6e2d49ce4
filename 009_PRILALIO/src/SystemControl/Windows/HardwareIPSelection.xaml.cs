using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PRILALIO.SystemControl.Windows
{
    /// <summary>
    /// Picks the device (its IP, read from cmbDevices.Text) for a hardware slot: the server's
    /// devices of the slot's type that are still free, and the one the slot has now.
    /// </summary>
    public partial class HardwareIPSelection : Window
    {
        public HardwareIPSelection(ObservableCollection<Device> available, string oldIP, DeviceTypeEnum type, EventLog log)
        {
            InitializeComponent();
            var devices = available.Where(d => d.DeviceType == type).ToList();
            if (!string.IsNullOrEmpty(oldIP) && !devices.Any(d => d.IP == oldIP))
                devices.Insert(0, new Device(oldIP, string.Empty, type));
            cmbDevices.ItemsSource = devices;
            cmbDevices.SelectedItem = devices.FirstOrDefault(d => d.IP == (oldIP ?? string.Empty));
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
