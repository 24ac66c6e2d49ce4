/*
 * Code-behind for a user control whose only code runs the XAML-generated InitializeComponent to
 * build its layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using PRILALIO.Utility;

namespace PRILALIO.SystemControl.Controls
{
    public partial class PSButtonsDetailUI : UserControl
    {

        public PSButtonsDetailUI()
        {                                  
            InitializeComponent();
        }

    }
}
