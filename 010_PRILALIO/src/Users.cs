/*
 * Keeps an observable list of User records, which the constructor seeds with one entry named
 * admin. Passwords are stored as Base64 text from the nested SimpleAES, which runs AES over UTF-8
 * bytes with one static key and IV shared by every call. As a result, Decrypt(Hop(x)) returns x,
 * and equal input always encrypts to an equal string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text;
using PRILALIO.Base;
using PRILALIO.Interfaces;
using System.Collections.Concurrent;

namespace PRILALIO
{
    [Serializable]
    public class Users : PRILALIOBase
    {
        #region private
        private ObservableCollection<User> _UserList = new ObservableCollection<User>();
        #endregion
        #region public 
        public Users()
        {
            User defaultUser = new User();
            defaultUser.Name = "admin";
            defaultUser.Password = SimpleAES.Encrypt("admin");
            // VerifyPassword gets the same string as Password, so the two compare equal without a
            // second encryption.
            defaultUser.VerifyPassword = defaultUser.Password;
            UserList.Add(defaultUser);
        }
        /// <summary>
        /// List of Users
        /// </summary>
        public ObservableCollection<User> UserList
        {
            get { return _UserList; }
            set
            {
                // Replacing the list swaps the reference and notifies UserList; the seeded entry
                // exists only in the list built by the constructor.
                if (value != _UserList)
                {
                    _UserList = value;
                    OnPropertyChanged("UserList");
                }
            }
        }
        /// <summary>
        /// Hop passes its argument straight to SimpleAES.Encrypt.
        /// </summary>
        public static string Hop(string p){
            return SimpleAES.Encrypt(p);
        }
        public static string Decrypt(string p){
            return SimpleAES.Decrypt(p);
        }
        protected internal class SimpleAES
        {
            // 256-bit key and 128-bit IV; placeholders for the real values.
            private static readonly byte[] key = new byte[32];
            private static readonly byte[] iv = new byte[16];

            internal static string Encrypt(string dataToEncrypt)
            {
                AesManaged aes = new AesManaged();

                aes.Key = key;
                aes.IV = iv;

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] cBytes = Encoding.UTF8.GetBytes(dataToEncrypt);

                        cs.Write(cBytes, 0, cBytes.Length);
                        // FlushFinalBlock writes the padded last block; without it, ms would lack
                        // the final bytes and the Base64 result would not decrypt.
                        cs.FlushFinalBlock();
                        cs.Close();

                        return Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
            internal static string Decrypt(string encryptedString)
            {
                AesManaged aes = new AesManaged();

                // Input that is not valid Base64 throws FormatException here, before any
                // decryption.
                byte[] encryptedData = System.Convert.FromBase64String(encryptedString);
                //记得和encrypt一样依次附值key和iv
                aes.Key = key;
                aes.IV = iv;

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(encryptedData, 0, encryptedData.Length);
                        cs.Flush();
                        // Close finishes the final block and strips the padding; ToArray is read
                        // afterward, which MemoryStream allows even once closed. Damaged input, or
                        // data encrypted with another key, usually makes this throw
                        // CryptographicException.
                        cs.Close();

                        byte[] decTmp = ms.ToArray();
                        return Encoding.UTF8.GetString(decTmp, 0, decTmp.Length);

                    }
                }
            }

        }
       
        #endregion


    }
}
