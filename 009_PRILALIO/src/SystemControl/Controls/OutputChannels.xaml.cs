/*
 * Shows the channels of an OutputChannelData in lvOutputChannels. The data constructor binds them
 * after InitializeComponent creates the list. The parameterless constructor only sets the theme
 * and loads the XAML, leaving the list unbound.
 */
using Telerik.Windows.Controls.Docking;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.TransitionEffects;
using Telerik.Windows.Controls.GridView;

namespace PRILALIO.SystemControl.Controls
{
    public partial class OutputChannels : UserControl
    {
        private OutputChannelData _Data;
        public OutputChannels()
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
        }
        public OutputChannels(OutputChannelData data)
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            _Data = data;
            // The list shows the channel collection itself, so it reflects changes to that
            // collection made elsewhere.
            lvOutputChannels.ItemsSource = _Data.Channels;
        }
       
    }

}
