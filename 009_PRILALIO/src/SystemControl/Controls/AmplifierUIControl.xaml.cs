/*
 * Lets the user view the amplifiers of a PRILALIO object and edit each amplifier's HiQNet
 * subscriptions. The two-argument constructor fills and selects the amplifier list, and on load
 * every existing subscription's Events list is refilled from the object's schedules. Add opens a
 * second panel holding one fresh subscription. Save checks that subscription and appends it to the
 * selected amplifier, while Cancel only switches back. Focus handlers inside subscription rows
 * select the row being edited so that Delete acts on it, and the IP box restores its earlier text
 * when an invalid address is typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls.Input;
using Telerik.Windows.Controls;
using System.Net;

namespace PRILALIO.SystemControl.Controls
{
    public partial class AmplifierUIControl : UserControl
    {
        /// <summary>
        /// Amplifiers shown in lvAmplifiers; only the two-argument constructor fills it.
        /// </summary>
        private ObservableCollection<Amplifier> _displayAmplifiers;
        /// <summary>
        /// Pending subscription for the new-subscription panel; Add leaves exactly one item here
        /// and Save reads index 0.
        /// </summary>
        private ObservableCollection<HiQNetSubscription> _newSubscriptions;
        private PRILALIOObject _PRILALIO;
        private EventLog _Log;
        /// <summary>
        /// Only applies the theme and loads the XAML; no amplifier data is bound.
        /// </summary>
        public AmplifierUIControl()
        {
            _displayAmplifiers = new ObservableCollection<Amplifier>();
            _newSubscriptions = new ObservableCollection<HiQNetSubscription>();
            // Theme is assigned before InitializeComponent so it is in place when the XAML's
            // controls are created.
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
        }
        public AmplifierUIControl(PRILALIOObject prilalio, EventLog log)
        {
            _displayAmplifiers = new ObservableCollection<Amplifier>();
            _newSubscriptions = new ObservableCollection<HiQNetSubscription>();
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            _PRILALIO = prilalio;
            _Log = log;

            // Amplifiers named "None" are left out of the list, but they stay in
            // _PRILALIO.Amplifiers and are still handled on load.
            foreach (Amplifier a in _PRILALIO.Amplifiers.Where(s => s.Name != "None"))
            {
                _displayAmplifiers.Add(a);
            }
            lvAmplifiers.ItemsSource = _displayAmplifiers;
            // Selects the last amplifier; with no amplifiers nothing is selected, and Save and
            // Delete then have no amplifier to work on.
            if (_displayAmplifiers.Count > 0)
                lvAmplifiers.SelectedIndex = _displayAmplifiers.Count - 1;

            // Start in the main view: existing subscriptions and Add/Delete buttons shown,
            // new-subscription list and Save/Cancel hidden.
            lvNewSubscription.Visibility = Visibility.Collapsed;
            pnlMain.Visibility = Visibility.Visible;
            pnlNew.Visibility = Visibility.Collapsed;
        }        

        /// <summary>
        /// Replaces a null subscription collection with an empty one so later Add/Remove calls have
        /// a collection to use.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (Amplifier a in _PRILALIO.Amplifiers)
            {
                if (a.HiQNetSubscriptions == null)
                {
                    a.HiQNetSubscriptions = new ObservableCollection<HiQNetSubscription>();
                }
                foreach (HiQNetSubscription s in a.HiQNetSubscriptions)
                {
                    // Clearing first keeps repeated Loaded events from appending the schedules
                    // again.
                    s.Events.Clear();
                    foreach (Schedule ss in _PRILALIO.Schedules)
                    {
                        s.Events.Add(ss);
                    }
                }
            }
        }

        private void radButtonAddSubscription_Click(object sender, RoutedEventArgs e)
        {
            HiQNetSubscription s = new HiQNetSubscription();
            // Clearing keeps at most one pending subscription, so index 0 in Save is always the
            // one created here.
            _newSubscriptions.Clear();
            _newSubscriptions.Add(s);
            // Runs once, giving the new subscription the current schedules as its event choices.
            foreach (HiQNetSubscription ss in _newSubscriptions)
            {
                ss.Events.Clear();
                foreach (Schedule sss in _PRILALIO.Schedules)
                {
                    ss.Events.Add(sss);
                } 
            }
            lvNewSubscription.ItemsSource = _newSubscriptions;
            lvNewSubscription.SelectedIndex = _newSubscriptions.Count - 1;
            // Clears the selection in the existing list while the new-subscription panel is shown.
            lvHiQnetSubscriptions.SelectedIndex = -1;

            lvNewSubscription.Visibility = Visibility.Visible;
            pnlMain.Visibility = Visibility.Collapsed;
            pnlNew.Visibility = Visibility.Visible;

        }

        private void radButtonDeleteSubscription_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected row there is nothing to remove, so only a message is shown.
            if (lvHiQnetSubscriptions.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show(Converters.UITextLookupConverter.GetText("GPZUI_Select_Suscription_Message"), Converters.UITextLookupConverter.GetText("GPZUI_Delete_Subscription"), MessageBoxButton.OK);
                return;
            }

            System.Windows.MessageBoxResult r = System.Windows.MessageBox.Show(Converters.UITextLookupConverter.GetText("GPZUI_Subscription_Delete_Message"), Converters.UITextLookupConverter.GetText("GPZUI_Delete_Subscription"), MessageBoxButton.YesNo);
            if (r == MessageBoxResult.Yes)
            {
                Amplifier amp = (Amplifier)lvAmplifiers.SelectedItem;
                // The row index in lvHiQnetSubscriptions is used as the index into the selected
                // amplifier's collection, so both must list the same items in the same order.
                amp.HiQNetSubscriptions.Remove(amp.HiQNetSubscriptions[lvHiQnetSubscriptions.SelectedIndex]);
            }

        }

        /// <summary>
        /// Both checks run before returning, so with no state variable and no schedule the user
        /// sees both messages on two lines.
        /// </summary>
        private void radButtonSaveSubscription_Click(object sender, RoutedEventArgs e)
        {
            string errorMsg = "";
            if (String.IsNullOrEmpty(_newSubscriptions[0].StateVariable))
            {
                if (errorMsg.Length == 0)
                    errorMsg += Converters.UITextLookupConverter.GetText("GPZUI_State_Variable_Required");
                else
                    errorMsg += "\r\n" + Converters.UITextLookupConverter.GetText("GPZUI_State_Variable_Required");
            }
            if (_newSubscriptions[0].SubscriptionSchedule == null)
            {
                if (errorMsg.Length == 0)
                    errorMsg += Converters.UITextLookupConverter.GetText("GPZUI_Event_Selection_Error");
                else
                    errorMsg += "\r\n" + Converters.UITextLookupConverter.GetText("GPZUI_Event_Selection_Error");
               
            }
            if (errorMsg.Length > 0)
            {
                MessageBoxImage image = MessageBoxImage.Warning;
                MessageBox.Show(errorMsg, Converters.UITextLookupConverter.GetText("GPZUI_Subscription_Error"), MessageBoxButton.OK, image);
                return;
            }
            // The selected amplifier gets a collection on demand before the pending subscription
            // is appended to it.
            if (((Amplifier)lvAmplifiers.SelectedItem).HiQNetSubscriptions == null)
            {
                ((Amplifier)lvAmplifiers.SelectedItem).HiQNetSubscriptions = new ObservableCollection<HiQNetSubscription>();
            }
            ((Amplifier)lvAmplifiers.SelectedItem).HiQNetSubscriptions.Add(_newSubscriptions[0]);


            // Return to the main view once the subscription is stored.
            lvNewSubscription.Visibility = Visibility.Collapsed;
            pnlMain.Visibility = Visibility.Visible;
            pnlNew.Visibility = Visibility.Collapsed;


        }

        /// <summary>
        /// The discarded subscription stays in _newSubscriptions until the next Add clears it.
        /// </summary>
        private void radButtonCancelSubscription_Click(object sender, RoutedEventArgs e)
        {
            lvNewSubscription.Visibility = Visibility.Collapsed;
            pnlMain.Visibility = Visibility.Visible;
            pnlNew.Visibility = Visibility.Collapsed;

        }

        private void txtHiQNet_GotFocus(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree from the focused element to the row that contains it.
            DependencyObject dep = (DependencyObject)e.OriginalSource;
            while ((dep != null) && !(dep is ListViewItem))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }

            // Focus outside any ListViewItem leaves the selection unchanged.
            if (dep == null)
                return;

            ListViewItem item = (ListViewItem)dep;
            // IndexFromContainer gives -1 for a container that is not in this list, which clears
            // the selection.
            int i = lvHiQnetSubscriptions.ItemContainerGenerator.IndexFromContainer(item);
            lvHiQnetSubscriptions.SelectedIndex = i;
        }

        private void txtStationVariable_GotFocus(object sender, RoutedEventArgs e)
        {
            // Text boxes and combo boxes in a subscription row share the row-selection logic.
            txtHiQNet_GotFocus(sender, e);
        }

        private void cmboEvent_GotFocus(object sender, RoutedEventArgs e)
        {
            txtHiQNet_GotFocus(sender, e);
        }

        private void txtHiQNet_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    
        private void lvAmplifiers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Wired to text boxes and combo boxes in the subscription templates but does nothing.
        /// </summary>
        private void control_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void txtIP_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty box is not validated.
            if (txtIP.Text != null && txtIP.Text.Length > 0)
            {
                string ip = txtIP.Text;
                IPAddress address;
                int i = ip.Split('.').Length;
                if (IPAddress.TryParse(ip, out address) == false
                    || i != 4)
                {
                    System.Windows.MessageBox.Show(Converters.UITextLookupConverter.GetText("Amplifier_Invalid_IP"), Converters.UITextLookupConverter.GetText("Amplifier_Amplifier_IP"), MessageBoxButton.OK);
                    // Restores the text captured when the box gained focus.
                    txtIP.Text = _Name;
                }
            }
        }

        /// <summary>
        /// Trimmed txtIP text saved on focus, used to undo an invalid entry.
        /// </summary>
        private string _Name;
        private void txtIP_GotFocus(object sender, RoutedEventArgs e)
        {
            _Name = (sender as System.Windows.Controls.TextBox).Text.Trim();
        }
    }
}
