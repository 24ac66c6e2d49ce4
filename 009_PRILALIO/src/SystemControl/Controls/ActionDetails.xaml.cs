/*
 * Shows one ScheduleAction through the Action dependency property. Each change to Action becomes
 * the control's DataContext, so bindings inside the control follow the current action.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace PRILALIO.SystemControl.Controls
{
    public partial class ActionDetails : UserControl
    {
        /// <summary>
        /// Action defaults to null; setting it updates the control's DataContext.
        /// </summary>
        public static readonly DependencyProperty ActionProperty =
            DependencyProperty.Register("Action", typeof(ScheduleAction), typeof(ActionDetails), new PropertyMetadata(null, OnActionChanged));

        /// <summary>
        /// This runs on every change of Action, including a change to null, and passes the new
        /// value straight on as the DataContext.
        /// </summary>
        private static void OnActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ActionDetails)d).DataContext = e.NewValue;
        }

        public ActionDetails()
        {
            //Setup the controls theme. 
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
            // Action still has its default of null here, so DataContext stays null until Action is
            // set.
            this.DataContext = this.Action;
        }

        public ScheduleAction Action
        {
            get
            {
                return (ScheduleAction) GetValue(ActionProperty);
            }
            set
            {
                SetValue(ActionProperty, value);
            }
        }
    }
}
