/*
 * A WPF user control that shows a text label beside its index number, using a smaller font for
 * long labels.
 */
namespace PRILALIO.SystemControl.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class PSLabel : UserControl
    {
        private string _Label;

        public PSLabel()
        {
            this.InitializeComponent();
        }

        public PSLabel(string label, int index)
        {
            this.InitializeComponent();
            this._Label = label;
            // Labels up to 25 characters get size 12; a 30-character label drops to 10.
            if (label.Length < 26)
            {
                this.txtLabel.FontSize = 12d;
            }
            else
            {
                this.txtLabel.FontSize = 10d;
            }
            this.txtLabel.Text = this._Label;
            this.lblIndex.Text = index.ToString();
        }
    }
}
