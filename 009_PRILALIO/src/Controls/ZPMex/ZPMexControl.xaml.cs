using System.Windows.Controls;

namespace PRILALIO.Controls.ZPMex
{
    /// <summary>
    /// The button lamps of a paging station's extender: its ten buttons.
    /// </summary>
    public partial class ZPMexControl : UserControl
    {
        public ZPMexControl(PagingStationExtenderStatus status)
        {
            InitializeComponent();
            icButtons.ItemsSource = new[]
            {
                status.Button1, status.Button2, status.Button3, status.Button4, status.Button5,
                status.Button6, status.Button7, status.Button8, status.Button9, status.Button10
            };
        }
    }
}
