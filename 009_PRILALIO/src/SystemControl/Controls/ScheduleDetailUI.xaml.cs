/*
 * Code-behind for a user control that shows a Schedule. Its CLR property setters keep the
 * DataContext pointed at the Schedule property. Setting Mode to "PRINT" lets the actions list size
 * itself to its content, and a checkbox opens and closes the expander.
 */
using System.Windows;
using System.Windows.Controls;
using PRILALIO.Extensions;
using Telerik.Windows.Controls;

namespace PRILALIO.SystemControl.Controls
{
    /// <summary>
    /// Interaction logic for ScheduleDetailUI.xaml
    /// </summary>
    public partial class ScheduleDetailUI : UserControl
    {
        /// <summary>
        /// The property is registered with no metadata, so it has no change callback. Bindings that
        /// set it go straight to SetValue and skip the CLR setter below, so DataContext is updated
        /// only when code assigns the property.
        /// </summary>
        public static readonly DependencyProperty ScheduleProperty = DependencyProperty.Register(
           "Schedule", typeof(Schedule), typeof(ScheduleDetailUI), null);

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
           "Value", typeof(Schedule), typeof(ScheduleDetailUI), null);

        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register(
           "Mode", typeof(string), typeof(ScheduleDetailUI), null);

        private string _Mode = "";

        public ScheduleDetailUI()
        {
            // The Telerik theme is set for the whole application before the XAML builds its
            // controls, so it affects every Telerik control and not just this one.
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            // At this point Schedule still holds its default value of null.
            this.DataContext = Schedule;
        }
        public Schedule Schedule
        {
            set 
            {
                SetValue(ScheduleProperty, value);
                this.DataContext = Schedule;
            }
            get { return (Schedule)GetValue(ScheduleProperty); }
        }
        public Schedule Value
        {
            set
            {
                SetValue(ValueProperty, value);
                this.DataContext = Schedule;
            }
            get { return (Schedule)GetValue(ValueProperty); }
        }

        public string Mode
        {
            get { return (string)GetValue(ModeProperty); }
            set
            {
                SetValue(ModeProperty, value);
                if (Mode == "PRINT")
                {
                    // NaN is WPF's Auto size, so the list grows to fit every action instead of
                    // keeping a fixed, scrolling size.
                    this.listViewActions.Width = double.NaN;
                    this.listViewActions.Height = double.NaN;
                }
            }
        }

        private void checkExpand_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.IsTrue())
            {
                this.expSchedule.IsExpanded = true;
            }
            else
            {
                this.expSchedule.IsExpanded = false;
            }
        }
    }
}
