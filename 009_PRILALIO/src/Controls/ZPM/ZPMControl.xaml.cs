using System.Windows.Controls;

namespace PRILALIO.Controls.ZPM
{
    /// <summary>
    /// The button lamps of a paging station's main unit: its fifteen buttons, then power and
    /// status.
    /// </summary>
    public partial class ZPMControl : UserControl
    {
        public ZPMControl(PagingStationMainStatus status)
        {
            InitializeComponent();
            icButtons.ItemsSource = new[]
            {
                status.Button1, status.Button2, status.Button3, status.Button4, status.Button5,
                status.Button6, status.Button7, status.Button8, status.Button9, status.Button10,
                status.Button11, status.Button12, status.Button13, status.Button14, status.Button15,
                status.ButtonX1, status.ButtonX2
            };
        }
    }
}
