/*
 * Manages user accounts against the connected server in a WPF screen. The main constructor loads
 * the list with PRILALIOSocketClient.GetUsers and runs each stored password through Users.Decrypt.
 * Admins get an editable list. Other users see only their own entry, and the add and delete
 * controls are hidden. Selecting a row puts the form into "EDIT" mode and takes a snapshot in
 * _CurrentUser. Add and save validate against the full list, pass the password fields through
 * Users.Hop, send them to the server, then decrypt the same object again. SecurityLevelConverter
 * maps levels to combo-box indexes 0 to 2, in the same order as _SecurityLevels.
 */
using PRILALIO.Converters;
using PRILALIO;
using PRILALIO.Controls;
using PRILALIO.Networking;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;


namespace PRILALIO.SystemControl.Controls
{
    public partial class UsersUI : UserControl
    {
        /// <summary>
        /// Rows shown to admins and used as lvUsers.ItemsSource, so lvUsers.SelectedIndex indexes
        /// straight into this collection in the add, delete and name-edit handlers.
        /// </summary>
        private ObservableCollection<User> _DisplayUsers;
        /// <summary>
        /// Label order is significant: index 0 is Admin, 1 is Installer and 2 is Operator, matching
        /// the switch in btnAdd_Click and SecurityLevelConverter.
        /// </summary>
        private ObservableCollection<string> _SecurityLevels;
        private EventLog _LOG;
        private MainData _MainData;
        private PRILALIOObject _PRILALIO;
        /// <summary>
        /// Copy of the selected user's name, password and level, taken in lvUsers_SelectionChanged
        /// and written back when a save fails validation.
        /// </summary>
        private User _CurrentUser = new User();
        /// <summary>
        /// Passed to User.Validate: "ADD" while creating a user, "EDIT" once a row is selected, and
        /// "" after a successful add.
        /// </summary>
        private string _EnterMode;
        /// <summary>
        /// Complete list from the server, including rows hidden from the display; duplicate checks
        /// and validation run against this list.
        /// </summary>
        private Users _Users = new Users();

        /// <summary>
        /// Sets up only the theme and level labels; no log, data source or server list is attached
        /// and nothing is bound to the controls.
        /// </summary>
        public UsersUI()
        {
            // The theme is assigned before InitializeComponent so that the Telerik controls
            // created from the XAML use it.
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            _DisplayUsers = new ObservableCollection<User>();
            _SecurityLevels = new ObservableCollection<string>() {
            UITextLookupConverter.GetText("UserSecurity_" + SecurityLevels.Admin.ToString()),
            UITextLookupConverter.GetText("UserSecurity_" + SecurityLevels.Installer.ToString()), 
            UITextLookupConverter.GetText("UserSecurity_" + SecurityLevels.Operator.ToString())
            };
        }

        public UsersUI(EventLog log, PRILALIOObject prilalio, MainData mainData)
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Telerik.Windows.Controls.SummerTheme();
            InitializeComponent();
            _DisplayUsers = new ObservableCollection<User>();
            _SecurityLevels = new ObservableCollection<string>() { 
            UITextLookupConverter.GetText("UserSecurity_" + SecurityLevels.Admin.ToString()),
            UITextLookupConverter.GetText("UserSecurity_" + SecurityLevels.Installer.ToString()),
            UITextLookupConverter.GetText("UserSecurity_" + SecurityLevels.Operator.ToString())
            };
            _LOG = log;
            _MainData = mainData;
            _PRILALIO = prilalio;
            // XAML bindings resolve against MainData.
            this.DataContext = _MainData;
            rcbSecurityLevel.ItemsSource = _SecurityLevels;
            // Index 2 makes Operator the default level.
            rcbSecurityLevel.SelectedIndex = 2;
            if (_MainData.SecurityLevel == SecurityLevels.Admin)
            {
                // GetUsers can return null, which is logged below; DecryptUserPasswords tolerates
                // null, so it can run before that check.
                _Users = PRILALIOSocketClient.GetUsers(_MainData.ConnectedServer, _LOG);
                DecryptUserPasswords(_Users);
                if (_Users == null)
                {
                    _LOG.addWarningLogEvent("Log_GetUsers_Failed_Server");
                }
                else
                {
                    // A user signed in under this fixed account name, in any letter case, sees
                    // every account; everyone else gets the list without that account.
                    if (_MainData.UserName.ToUpper() == "EVDEREX") 
                    {
                        foreach (User user in _Users.UserList)
                        {
                            // OldPassword and OldName keep the loaded values as a baseline;
                            // txtName_LostFocus compares against OldName.
                            user.OldPassword = user.Password;
                            user.OldName = user.Name;
                            _DisplayUsers.Add(user);
                        }
                    }
                    else
                    {
                        foreach (User user in _Users.UserList)
                        {
                            if (user.Name.ToUpper() != "EVDEREX") 
                            {
                                user.OldPassword = user.Password;
                                user.OldName = user.Name;
                                _DisplayUsers.Add(user);
                            }
                        }
                    }
                    lvUsers.ItemsSource = _DisplayUsers;
                }
                pnlSecurity.Visibility = Visibility.Visible;
            }
            else
            {
                // Non-admin path: the same load and decrypt steps, but nothing is put into
                // _DisplayUsers.
                _Users = PRILALIOSocketClient.GetUsers(_MainData.ConnectedServer, _LOG);
                DecryptUserPasswords(_Users);
                if (_Users != null)
                {
                    foreach (User user in _Users.UserList)
                    {
                        user.OldPassword = user.Password;
                        user.OldName = user.Name;
                    }
                }

                if (_Users == null)
                {
                    _LOG.addWarningLogEvent("Log_GetUsers_Failed_Server");
                }
                else
                {
                    // The filter uses case-sensitive equality with the signed-in name and is
                    // evaluated lazily by the list view.
                    lvUsers.ItemsSource = _Users.UserList.Where(user => user.Name == _MainData.UserName); // non-admin users work with only their own user id
                }

                // Selecting index 0 picks the user's own row and fires lvUsers_SelectionChanged,
                // which opens the form in edit mode; with no matching row the selection stays
                // empty.
                lvUsers.SelectedIndex = 0;
                pnlSecurity.Visibility = Visibility.Collapsed;
                // Non-admins can only change their own entry, so adding and deleting are
                // unavailable.
                btnAdd.IsEnabled = false;
                radButtonAdd.Visibility = Visibility.Collapsed;
                radButtonDelete.Visibility = Visibility.Collapsed;
            }

            pnlOldPassword.Visibility = Visibility.Collapsed;
            btnSave.Visibility = Visibility.Visible;
            btnAdd.Visibility = Visibility.Collapsed;
            pnlOldPassword.Visibility = Visibility.Collapsed;
            
        }

        /// <summary>
        /// Decrypts every user in _Users.UserList; both callers pass _Users, and a null argument
        /// does nothing.
        /// </summary>
        private void DecryptUserPasswords(Users users)
        {
            if (users != null)
            {
                foreach (User user in _Users.UserList)
                {
                    DecryptUserPassword(user);
                }
            }
        }

        /// <summary>
        /// Each of the three password fields goes through Users.Decrypt only when it is non-empty,
        /// so null and "" pass through unchanged.
        /// </summary>
        private void DecryptUserPassword(User user)
        {
            if ((user.OldPassword != null) && (user.OldPassword.Length > 0))
            {
                user.OldPassword = Users.Decrypt(user.OldPassword);
            }

            if ((user.Password != null) && (user.Password.Length > 0))
            {
                user.Password = Users.Decrypt(user.Password);
            }

            if ((user.VerifyPassword != null) && (user.VerifyPassword.Length > 0))
            {
                user.VerifyPassword = Users.Decrypt(user.VerifyPassword);
            }

        }

        /// <summary>
        /// Switches to add mode. Clearing the selection to -1 fires SelectionChanged, which only
        /// moves focus at -1, so the form stays in "ADD" mode with Operator preselected.
        /// </summary>
        private void radButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            _EnterMode = "ADD";
            lblPassword.Content = "Password";
            btnAdd.Visibility = Visibility.Visible;
            pnlOldPassword.Visibility = Visibility.Collapsed;
            pnlVerify.Visibility = Visibility.Visible;
            btnSave.Visibility = Visibility.Collapsed;
            lvUsers.SelectedIndex = -1;
            txtName.Text = "";
            rcbSecurityLevel.SelectedIndex = 2;
            splMain.IsEnabled = true;
            txtName.Focus();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            User user = new User(txtName.Text);
            user.Password = pwbPassword.Password;
            // Maps the combo index to a level, for example 1 to Installer; -1 (nothing selected)
            // or any other value falls back to Operator.
            switch (rcbSecurityLevel.SelectedIndex)
            {
                case 0: user.SecurityLevel = SecurityLevels.Admin; break;
                case 1: user.SecurityLevel = SecurityLevels.Installer; break;
                case 2: user.SecurityLevel = SecurityLevels.Operator; break;
                default: user.SecurityLevel = SecurityLevels.Operator; break;
            }
            user.VerifyPassword = pwbVerify.Password;
            // Without a server list there is nothing to validate against, so no user is created.
            if (_Users == null)
            {
                _LOG.addWarningLogEvent("Log_GetUsers_Failed_Server");
                return;
            }
            Validation validation = user.Validate(_Users.UserList, _EnterMode);
            if (validation.IsValid)
            {
                // The old fields are copied while the password is still plain text, so all three
                // values go through the same Users.Hop call below.
                user.OldPassword = user.Password;
                user.OldName = user.Name;
                _Users.UserList.Add(user);
                _DisplayUsers.Add(user);
                // The server receives the Users.Hop output; DecryptUserPassword then runs on the
                // same object, so the entry kept in both lists holds Users.Decrypt results.
                user.Password = Users.Hop(user.Password);
                user.OldPassword = Users.Hop(user.OldPassword);
                user.VerifyPassword = Users.Hop(user.VerifyPassword);
                User NewUser = PRILALIOSocketClient.AddUser(_MainData.ConnectedServer, _LOG, user);
                DecryptUserPassword(user);
                if (NewUser == null)
                {
                    _LOG.addWarningLogEvent("Log_Add_User_Failed_Server");
                }
                txtName.Focus();
                btnAdd.Visibility = Visibility.Collapsed;
                btnSave.Visibility = Visibility.Visible;
                // Resets the form and disables splMain until another row is selected or add is
                // pressed again; clearing _EnterMode ends add mode.
                if (_DisplayUsers.Count > 0)
                {
                    lvUsers.SelectedIndex = -1;
                }
                rcbSecurityLevel.SelectedIndex = -1;
                txtName.Text = "";
                pwbOldPassword.Clear();
                pwbPassword.Clear();
                pwbVerify.Clear();
                _EnterMode = "";
                splMain.IsEnabled = false;
                btnAdd.Visibility = Visibility.Collapsed;
                btnSave.Visibility = Visibility.Visible;
                lblPassword.Content = "Password";
                txtName.Focus();
            }
            else
            {
                var validationErrorWindow = new PRILALIO.Controls.ValidationErrorWindow(validation);
                validationErrorWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Copies the three password boxes into the selected user, then validates in the current
        /// mode, which is normally "EDIT" after a selection.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (lvUsers.SelectedIndex == -1)
            {
                MessageBox.Show(UITextLookupConverter.GetText("Users_SelectMsg"), UITextLookupConverter.GetText("Users_User"), MessageBoxButton.OK);
            }
            else
            {
                ((User)lvUsers.SelectedItem).OldPassword = pwbOldPassword.Password;
                ((User)lvUsers.SelectedItem).Password = pwbPassword.Password;
                ((User)lvUsers.SelectedItem).VerifyPassword = pwbVerify.Password;
                Validation validation = ((User)lvUsers.SelectedItem).Validate(_Users.UserList, _EnterMode);
                if (validation.IsValid)
                {
                    // A server update is sent only when the verify box holds text. Since
                    // SelectionChanged fills that box with the stored password, this happens on
                    // every save of a user whose password is non-empty.
                    if (((User)lvUsers.SelectedItem).VerifyPassword.Length > 0) // edit password
                    {
                        ((User)lvUsers.SelectedItem).Password = Users.Hop(((User)lvUsers.SelectedItem).Password);
                        ((User)lvUsers.SelectedItem).OldPassword = Users.Hop(((User)lvUsers.SelectedItem).OldPassword);
                        ((User)lvUsers.SelectedItem).VerifyPassword = Users.Hop(((User)lvUsers.SelectedItem).VerifyPassword);
                        // OldName advances only when ModifyUser returns an object, so later
                        // duplicate checks compare with the last name the server accepted.
                        if (PRILALIOSocketClient.ModifyUser(_MainData.ConnectedServer, _LOG, (User)lvUsers.SelectedItem) != null)
                        {
                            ((User)lvUsers.SelectedItem).OldName = ((User)lvUsers.SelectedItem).Name;
                        }
                        DecryptUserPassword((User)lvUsers.SelectedItem);
                    }
                    // Setting the index to -1 fires SelectionChanged, which does nothing at -1, so
                    // the cleared form is not refilled.
                    lvUsers.SelectedIndex = -1;
                    rcbSecurityLevel.SelectedIndex = -1;
                    txtName.Text = "";
                    pwbOldPassword.Clear();
                    pwbPassword.Clear();
                    pwbVerify.Clear();
                    lblPassword.Content = UITextLookupConverter.GetText("Users_Password_Short");
                }
                else
                {
                    // After the error dialog closes, the snapshot taken at selection time undoes
                    // the name, password and level changes made through the form.
                    var validationErrorWindow = new PRILALIO.Controls.ValidationErrorWindow(validation);
                    validationErrorWindow.ShowDialog();
                    ((User)lvUsers.SelectedItem).Name = _CurrentUser.Name;
                    ((User)lvUsers.SelectedItem).Password = _CurrentUser.Password;
                    ((User)lvUsers.SelectedItem).OldPassword = _CurrentUser.OldPassword;
                    ((User)lvUsers.SelectedItem).SecurityLevel = _CurrentUser.SecurityLevel;
                    pwbPassword.Clear();
                    pwbVerify.Clear();
                }
            }
            txtName.Focus();
        }

        /// <summary>
        /// Entering edit mode fills both password boxes with the current password, so an untouched
        /// save validates with matching password and verify values.
        /// </summary>
        private void lvUsers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lvUsers.SelectedIndex > -1)
            {
                lblPassword.Content = UITextLookupConverter.GetText("Users_Change_Password");
                _EnterMode = "EDIT";
                btnAdd.Visibility = Visibility.Collapsed;
                btnSave.Visibility = Visibility.Visible;
                splMain.IsEnabled = true;
                pnlVerify.Visibility = Visibility.Visible;
                _CurrentUser.Name = ((User)lvUsers.SelectedItem).Name;
                _CurrentUser.Password = ((User)lvUsers.SelectedItem).Password;
                _CurrentUser.OldPassword = ((User)lvUsers.SelectedItem).Password;
                _CurrentUser.SecurityLevel = ((User)lvUsers.SelectedItem).SecurityLevel;
                pwbPassword.Password = _CurrentUser.Password;
                pwbVerify.Password = _CurrentUser.Password;
            }
            txtName.Focus();
        }

        /// <summary>
        /// Admin-only, since the button is hidden for others; the selected index is used directly
        /// on _DisplayUsers because that is the list's source.
        /// </summary>
        private void radButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (lvUsers.SelectedIndex == -1)
            {
                MessageBox.Show(UITextLookupConverter.GetText("Users_SelectMsg"), UITextLookupConverter.GetText("Users_User"), MessageBoxButton.OK);
                return;
            }
            // Signed-in users cannot delete their own account; names are compared in upper case,
            // so "admin" matches "Admin".
            if (_DisplayUsers[lvUsers.SelectedIndex].Name.ToUpper() == _MainData.UserName.ToUpper())
            {
                MessageBox.Show(UITextLookupConverter.GetText("Users_cannotDeleteMsg"), UITextLookupConverter.GetText("Users_User"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            MessageBoxResult mResult = MessageBox.Show(UITextLookupConverter.GetText("Users_DeleteMsg"), UITextLookupConverter.GetText("Users_User"), MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (mResult == MessageBoxResult.Yes)
            {
                int iSel = lvUsers.SelectedIndex;
                if (iSel >= 0)
                {
                    User selectedUser = (User)lvUsers.SelectedItem;
                    // The server is asked first, then the row is removed from both the display
                    // list and the full list.
                    PRILALIOSocketClient.DeleteUser(_MainData.ConnectedServer, _LOG, selectedUser);
                    _DisplayUsers.Remove(selectedUser);
                    _Users.UserList.Remove(selectedUser);
                    rcbSecurityLevel.SelectedIndex = -1;
                    lvUsers.SelectedIndex = -1;
                    txtName.Text = "";
                    pwbOldPassword.Clear();
                    pwbPassword.Clear();
                    pwbVerify.Clear();
                }
            }
            // Whether the delete went ahead or was cancelled, the last row is selected afterwards.
            // For example, with three rows left it selects index 2, which puts the form back into
            // edit mode.
            if (_DisplayUsers.Count > 0)
            {
                lvUsers.SelectedIndex = _DisplayUsers.Count - 1;
            }
            txtName.Focus();
        }

        private void txtName_Loaded(object sender, RoutedEventArgs e)
        {
            txtName.Focus();
        }

        /// <summary>
        /// Return moves focus like Tab, so the user can step through the form fields with Enter.
        /// </summary>
        private void control_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                nextTabKey();
            }

        }
        /// <summary>
        /// Asks the element that has keyboard focus to move focus to the next element in tab order;
        /// nothing happens if no UIElement has focus.
        /// </summary>
        private void nextTabKey()
        {
            // Creating a FocusNavigationDirection object and setting it to a
            // local field that contains the direction selected.
            FocusNavigationDirection focusDirection = FocusNavigationDirection.Next;

            // MoveFocus takes a TraveralReqest as its argument.
            TraversalRequest request = new TraversalRequest(focusDirection);

            // Gets the element with keyboard focus.
            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;

            // Change keyboard focus.
            if (elementWithFocus != null)
            {
                elementWithFocus.MoveFocus(request);
            }
        }

        /// <summary>
        /// Copies each keystroke straight into the selected user's name. Admins index
        /// _DisplayUsers; non-admins go through SelectedItem because their list is the filtered
        /// query, not a collection.
        /// </summary>
        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_MainData.SecurityLevel == SecurityLevels.Admin)
            {
                if ((lvUsers.SelectedIndex >= 0) && (lvUsers.SelectedIndex < _DisplayUsers.Count))
                {
                    _DisplayUsers[lvUsers.SelectedIndex].Name = txtName.Text;
                }
            }
            else
            {
                User SelectedUser = lvUsers.SelectedItem as User;
                if (SelectedUser != null)
                {
                    SelectedUser.Name = txtName.Text;
                }
            }
        }

        /// <summary>
        /// After editing, checks the trimmed name against the full list. The selected user already
        /// carries the new name through TextChanged, so a count above 1 means another account also
        /// uses it.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (lvUsers.SelectedItem != null)
            {
                string oldName = ((User)lvUsers.SelectedItem).OldName;
                string newName = txtName.Text.Trim();
                if (oldName != newName)
                {
                    if (_Users.UserList.Where(u => u.Name == newName).Count() > 1)
                    {                        
                        MessageBox.Show(UITextLookupConverter.GetText("Users_Duplicate_User_Name"), UITextLookupConverter.GetText("Users_User"), MessageBoxButton.OK);
                        // Restoring the text fires TextChanged, which writes OldName back into the
                        // selected user.
                        txtName.Text = ((User)lvUsers.SelectedItem).OldName;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts between a security level and the combo-box index used by _SecurityLevels. Convert
    /// returns -1, meaning no selection, for an unknown level; ConvertBack falls back to Operator
    /// for any index other than 0 to 2.
    /// </summary>
    [ValueConversion(typeof(SecurityLevels), typeof(int))]
    public class SecurityLevelConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var security = (SecurityLevels)value;
            int result = 0;
            switch (security)
            {
                case SecurityLevels.Admin: result = 0; break;
                case SecurityLevels.Installer: result = 1; break;
                case SecurityLevels.Operator: result = 2; break;
                default: result = -1; break;
            };
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var iValue = (int)value;
            SecurityLevels setLevel;
            switch (iValue)
            {
                case 0: setLevel = SecurityLevels.Admin; break;
                case 1: setLevel = SecurityLevels.Installer; break;
                case 2: setLevel = SecurityLevels.Operator; break;
                default:setLevel = SecurityLevels.Operator; break;
            }
            return setLevel;
        }
    }

}
