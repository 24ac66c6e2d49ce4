using System;
using System.Collections.ObjectModel;
using System.Linq;
using PRILALIO.Base;

namespace PRILALIO
{
    /// <summary>
    /// A user of the system: name, password (sent encrypted with Users.Hop) and security level.
    /// OldName and OldPassword hold the values the server knows, so a rename or a password change
    /// can be matched to the stored user.
    /// </summary>
    [Serializable]
    public class User : PRILALIOBase
    {
        private string _Name = string.Empty;
        private string _OldName = string.Empty;
        private string _Password = string.Empty;
        private string _OldPassword = string.Empty;
        private string _VerifyPassword = string.Empty;
        private SecurityLevels _SecurityLevel;

        public User()
        {
        }

        public User(string name)
        {
            Name = name;
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string OldName
        {
            get { return _OldName; }
            set
            {
                if (value != _OldName)
                {
                    _OldName = value;
                    OnPropertyChanged("OldName");
                }
            }
        }

        public string Password
        {
            get { return _Password; }
            set
            {
                if (value != _Password)
                {
                    _Password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        public string OldPassword
        {
            get { return _OldPassword; }
            set
            {
                if (value != _OldPassword)
                {
                    _OldPassword = value;
                    OnPropertyChanged("OldPassword");
                }
            }
        }

        public string VerifyPassword
        {
            get { return _VerifyPassword; }
            set
            {
                if (value != _VerifyPassword)
                {
                    _VerifyPassword = value;
                    OnPropertyChanged("VerifyPassword");
                }
            }
        }

        public SecurityLevels SecurityLevel
        {
            get { return _SecurityLevel; }
            set
            {
                if (value != _SecurityLevel)
                {
                    _SecurityLevel = value;
                    OnPropertyChanged("SecurityLevel");
                }
            }
        }

        /// <summary>
        /// Mode is "ADD" for a user not yet in the list, "EDIT" for one already in it. A name is
        /// required and must not be another user's (ignoring case); a new user needs a password,
        /// and a verify password, when given, must match it.
        /// </summary>
        public Validation Validate(ObservableCollection<User> list, string mode)
        {
            Validation validation = new Validation();
            if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Name.Trim()))
            {
                validation.IsValid = false;
                validation.Errors.Add("Users_Name_Required");
            }
            else if (list != null && list.Count(u => u != this && u.Name != null && u.Name.ToUpper() == Name.Trim().ToUpper()) > 0)
            {
                validation.IsValid = false;
                validation.Errors.Add("Users_Duplicate_User_Name");
            }

            if (mode == "ADD" && string.IsNullOrEmpty(Password))
            {
                validation.IsValid = false;
                validation.Errors.Add("Users_Password_Required");
            }
            if ((mode == "ADD" || !string.IsNullOrEmpty(VerifyPassword)) && Password != VerifyPassword)
            {
                validation.IsValid = false;
                validation.Errors.Add("Users_Password_Mismatch");
            }
            return validation;
        }
    }
}
