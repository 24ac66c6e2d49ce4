using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace PRILALIO.Controls
{
    /// <summary>
    /// A failover unit's lamps: sixteen normal and sixteen failed channel lamps with their tips,
    /// power and reset, bound to the unit's Status.
    /// </summary>
    public partial class CT16SControl : UserControl
    {
        public CT16SControl(CT16S ct16s)
        {
            InitializeComponent();
            DataContext = ct16s.Status;
            for (int channel = 1; channel <= 16; channel++)
            {
                gridNormal.Children.Add(Lamp("Normal" + channel, "NormalTip" + channel, "LimeGreen"));
                gridFailed.Children.Add(Lamp("Failed" + channel, "FailedTip" + channel, "Red"));
            }
        }

        private Ellipse Lamp(string state, string tip, string colour)
        {
            var lamp = new Ellipse { Width = 14, Height = 14, Margin = new System.Windows.Thickness(2), Stroke = System.Windows.Media.Brushes.Black };
            lamp.SetBinding(Shape.FillProperty, new Binding(state) { Converter = (IValueConverter)Resources["lampBrush"], ConverterParameter = colour });
            lamp.SetBinding(ToolTipProperty, new Binding(tip));
            return lamp;
        }
    }
}
