/*
 * A modal window that checks a user name and password against a server. The click handler requires
 * both fields and passes the password through `Users.Hop`. It sends the result via
 * `PRILALIOSocketClient.Login` to the `Server` given to the constructor. On success, it copies the
 * returned user's name and security level into the shared `MainData`, marks it connected and
 * closes with `DialogResult` true. The parameterless constructor leaves server, data and log
 * unset.
 */
using PRILALIO.Networking;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Telerik.Windows.Controls;

namespace PRILALIO.SystemControl.Windows
{
    public partial class Login : Window
    {
        private Server _Server;
        private MainData _Data;
        private EventLog _Log;

        public Login()
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();
        }

        public Login(Server server, MainData data, EventLog log)
        {
            StyleManager.ApplicationTheme = new SummerTheme();
            InitializeComponent();

            _Server = server;
            _Data = data;
            _Log = log;
        }

        /// <summary>
        /// The name is checked before the password, so an empty name gives only the name warning.
        /// Any warning leaves the window open for another try.
        /// </summary>
        private void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtName.Text))
            {
                if (!string.IsNullOrEmpty(txtPassword.Password))
                {
                    User user;
                    try
                    {
                        // The wait cursor is cleared in the `finally` block, so it resets even
                        // when the login call throws. The exception still leaves this handler.
                        Mouse.OverrideCursor = Cursors.Wait;

                        User tuser = new User(txtName.Text);
                        // The typed password goes through `Users.Hop` and only that result is put
                        // on the user sent to the server.
                        tuser.Password = Users.Hop(txtPassword.Password);

                        // A null return means the server refused the login.
                        user = PRILALIOSocketClient.Login(_Server, _Log, tuser);
                    }
                    finally
                    {
                        Mouse.OverrideCursor = null;
                    }

                    if (user != null)
                    {
                        // logged in.
                        DialogResult = true;

                        // Name and security level come from the user the server returned, not from
                        // the text typed in the box.
                        _Data.Loggedin = true;
                        _Data.UserName = user.Name;
                        _Data.SecurityLevel = user.SecurityLevel;
                        _Data.ConnectedServer = _Server;
                        _Data.Connected = true;

                        this.Close();
                        return;
                    }
                    else
                    {
                        // Message and title text are looked up by key, so the wording comes from
                        // the UI text tables.
                        MessageBox.Show(PRILALIO.Converters.UITextLookupConverter.GetText("Login_Bad_Login"),
                    PRILALIO.Converters.UITextLookupConverter.GetText("Login_Bad_Login_Title"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                        return;
                    }
                }
                else
                {
                    MessageBox.Show(PRILALIO.Converters.UITextLookupConverter.GetText("Login_Password_Required"),
                    PRILALIO.Converters.UITextLookupConverter.GetText("Login_Password_Required_Title"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                }
            }
            else
            {
                MessageBox.Show(PRILALIO.Converters.UITextLookupConverter.GetText("Login_Name_Required"),
                    PRILALIO.Converters.UITextLookupConverter.GetText("Login_Name_Required_Title"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing with false tells the caller no login took place, and `MainData` is left
            // untouched.
            DialogResult = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the cursor in the name box so typing can start at once.
            txtName.Focus();
        }
    }
}
