/*
 * Decides whether a product may run by reading a license file and checking its signature and
 * contents against this machine. The file's location comes from a per-product registry value under
 * LocalMachine, which CreateLicenseRegistryKey writes and GetLicenseFilePath reads.
 * Private_IsLicenseValid splits the signature off the end of the text, re-hashes the XML, and
 * verifies the signature with the embedded RSA public key. It then deserializes the XML and checks
 * revocation, expiry, product name and a machine-bound server key. Each failed check ORs a flag
 * into a LicenseValidity, so one result can report several problems at once.
 */
using License.Data.Common.Data;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using XMLSerializer;

namespace EvdeRex.Cryptography.Public
{
    /// <summary>
    /// Every method and field is static, and all registry access goes through the one shared
    /// LocalMachine root, so callers need no instance or setup order.
    /// </summary>
    public static class PublicLicensing
    {

        #region Constructors

        #endregion

        #region [DATA]

        // Placeholder key material; supply the real values.
        private static byte[] AESEncryptionKey = new byte[32];
        /// <summary>
        /// Fed to SimpleAES by Private_EncryptString; 32 key bytes select AES-256 and the IV must
        /// be 16 bytes, the AES block size.
        /// </summary>
        private static byte[] AESEncryptionVector = new byte[16];

        /// <summary>
        /// Root for every registry read and write in this class, so all paths below are relative to
        /// HKEY_LOCAL_MACHINE.
        /// </summary>
        private static RegistryKey baseRegistryKey = Registry.LocalMachine;

        // Public XML key used to verify the license file signature.
        private const string PUBLIC_KEY_XML = @"<RSAKeyValue><Modulus>qJT9z3I1kW9b4bCbLDQY10jd7teXb+bJjXSuZk0YoWqbB/ucAlaA3crXnN77cI1k8Y5vvpFdNW9sHByojhfUBbk7+85M971jqky1J/Ps6OR7EqNrd3t7fHLqTp6N/dGdGD4Hs4fLZg7Iu2DE9+AbAaKISkBMVS3gfiWEQUN0gPE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        private const string MS_Cryptography_Reg = @"SOFTWARE\Microsoft\Cryptography";
        private const string MachineGuid = @"MachineGuid";

        private const string EvdeRex_Reg = @"SOFTWARE\EvdeRex";
        private const string EvdeRex_Cryptography_Reg = @"SOFTWARE\EvdeRex\Cryptography";
        private const string MachineUUID = @"MachineUUID";
        #endregion

        #region Functions

        /// <summary>
        /// Validates license text the caller already holds, skipping the registry and file lookup;
        /// null maps to the File error, while empty text falls through to the ProductName error.
        /// </summary>
        public static LicenseValidity IsLicenseValid(EvdeRexProducts productName, string licenseData)
        {
            // Validate license and return results. No errors means it's safe to run.
            LicenseValidity result;

            if (licenseData == null)
            {
                result = new LicenseValidity(LicenseErrorCode.File);
                return result;
            }
            else
            {
                result = Private_IsLicenseValid(licenseData, productName);
            }

            return result;
        }

        /// <summary>
        /// Each early return sets exactly one flag, so the caller can tell a missing registry path
        /// (FilePath) apart from a missing or empty file (File).
        /// </summary>
        public static LicenseValidity IsLicenseValid(EvdeRexProducts productName)
        {

            // Validate license and return results. No errors means it's safe to run.
            LicenseValidity result;

            //// Read Registry license file path, for current product name.
            string licensePath = GetLicenseFilePath(productName);

            //// Has no license file path been specified?
            if (string.IsNullOrEmpty(licensePath))
            {
                result = new LicenseValidity(LicenseErrorCode.FilePath);
                return result;
            }

            //// Validate license file data.
            string licenseFileData = GetLicenseFileData(productName);
            
            if (string.IsNullOrEmpty(licenseFileData))
            {
                result = new LicenseValidity(LicenseErrorCode.File);
                return result;
            }

            //// Validate license.
            result = Private_IsLicenseValid(licenseFileData, productName);

            ////
            return result;
        }

        public static string GetServerkey()
        {
            return Private_GetServerkey();
        }

        public static string EncryptString(string stringToEncrypt)
        {
            return Private_EncryptString(stringToEncrypt);
        }

        /// <summary>
        /// Stores the license path as a string value named after the enum member; any exception,
        /// such as missing rights to write under LocalMachine, is reported only as false.
        /// </summary>
        public static bool CreateLicenseRegistryKey(EvdeRexProducts productName, string licesnseFilePath)
        {
            try
            {
                RegistryKey regKey = baseRegistryKey;

                // Is there an existing EvdeRex subkey?
                if (regKey.OpenSubKey(EvdeRex_Reg) == null)
                {
                    // Create the EvdeRex subkey.
                    regKey.CreateSubKey(EvdeRex_Reg);
                }

                // The value is written under the enum name as-is but read back upper-cased;
                // registry value names are case-insensitive, so both refer to the same value.
                regKey.OpenSubKey(EvdeRex_Reg, true).SetValue(productName.ToString(), licesnseFilePath, RegistryValueKind.String);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Get the path to the users license file.
        public static String GetLicenseFilePath(EvdeRexProducts productName)
        {
            return ReadRegKeyString(EvdeRex_Reg, productName.ToString());
        }

        public static void SaveLicenseData(EvdeRexProducts productName, string licenseData)
        {
            // Overwrites the whole file at the registry path; unlike the read methods, errors here
            // (including an empty path) propagate to the caller.
            string filePath = GetLicenseFilePath(productName);
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                sw.Write(licenseData);
            }
        }

        //// Read license data from file as a string.
        public static string GetLicenseFileData(EvdeRexProducts productName)
        {
            string fileData = string.Empty;
            
            // A missing registry value yields null or empty, for which File.Exists returns false,
            // so this method then returns string.Empty rather than throwing.
            if (File.Exists(GetLicenseFilePath(productName)))
            {
                using (StreamReader sr = new StreamReader(GetLicenseFilePath(productName)))
                {
                    string s = sr.ReadToEnd();
                    fileData = s;
                }
            }

            return fileData;
        }

        /// <summary>
        /// Produces text in the layout Private_GetHashFromData splits apart: the data followed by
        /// one &lt;Hash&gt;…&lt;/Hash&gt; element.
        /// </summary>
        public static string AddHashToData(string data, string hash)
        {
            return Private_AddHashToData(data, hash);
        }

        #endregion

        #region Private Functions
        /// <summary>
        /// The value stored in the Hash element is a hex-encoded RSA signature over the computed
        /// hash string, not the hash itself. Only when that signature verifies are the XML checks
        /// run; none of them return early, so an expired license for the wrong machine reports both
        /// Expired and RegistraionKey.
        /// </summary>
        private static LicenseValidity Private_IsLicenseValid(string licenseInformation, EvdeRexProducts productName)
        {
            LicenseValidity licenseIsValid = new LicenseValidity();

            try
            {
                if (!string.IsNullOrEmpty(licenseInformation))
                {
                    string knownHash = null;
                    bool hashMatches = false;

                    // Without exactly one <Hash> tag, knownHash stays null and DoHashesMatch
                    // throws, so that case ends in UnknownError from the outer catch rather than
                    // the Hash error.
                    var xmlLicense = Private_GetHashFromData(licenseInformation, out knownHash);
                    var computedHash = Private_GenerateHash(xmlLicense);

                    hashMatches = DoHashesMatch(computedHash, knownHash);

                    if (hashMatches)
                    {
                        try
                        {
                            // Deserialize the license XML.
                            var xmlSerializer = new XMLSerializer<LicenseFile>();

                            // Any deserialization failure, or a null property dereference while
                            // checking fields, is caught below and reported as the XML error.
                            LicenseFile licenseFile = xmlSerializer.Deserialize((string)xmlLicense);

                            // If license is marked as revoked, it is not valid.
                            if (licenseFile.IsRevoked == true)
                            {
                                licenseIsValid.SetError(LicenseErrorCode.Revoked);
                            }

                            // If the expiration date is earlier than now, it is not valid.
                            if (licenseFile.ExpirationDate < DateTime.UtcNow)
                            {
                                licenseIsValid.SetError(LicenseErrorCode.Expired);
                            }

                            // If the server key does not match the one in the license file, it is not valid.
                            if (licenseFile.RegistrationKey != GetServerkey())
                            {
                                licenseIsValid.SetError(LicenseErrorCode.RegistraionKey);
                            }

                            // If the produce is ont licensed, it is not valid.
                            if (licenseFile.ProductName != productName.ToString())
                            {
                                licenseIsValid.SetError(LicenseErrorCode.ProductName);
                            }

                            // Product variables are copied only when every check passed, so an
                            // invalid result always has an empty ProductVars list.
                            if (licenseIsValid.IsValid && licenseFile.ProductVariables != null)
                            {
                                // Add all the product variables to Licensing class.
                                foreach (LicenseFileProductVariable productVariable in licenseFile.ProductVariables)
                                {
                                    licenseIsValid.ProductVars.Add(productVariable);
                                }
                            }

                        }
                        catch (Exception)
                        {
                            licenseIsValid.SetError(LicenseErrorCode.XML);
                        }


                    }
                    else
                    {
                        // Hash does not match.
                        licenseIsValid.SetError(LicenseErrorCode.Hash);
                    }

                }
                else
                {
                    // Invalid target platform specified. There is no license to verify against.
                    licenseIsValid.SetError(LicenseErrorCode.ProductName);
                }
            }
            catch (Exception)
            {
                licenseIsValid.SetError(LicenseErrorCode.UnknownError);
            }

            return licenseIsValid;
        }

        private static string Private_AddHashToData(string data, string hash)
        {
            string newData;
            newData = string.Format("{0}<Hash>{1}</Hash>", data, hash);

            return newData;
        }

        /// <summary>
        /// Example: "&lt;L/&gt;&lt;Hash&gt;0AFF&lt;/Hash&gt;" splits into "&lt;L/&gt;" and
        /// "0AFF&lt;/Hash&gt;", and the closing tag is then stripped to give "0AFF". Zero or two or
        /// more "&lt;Hash&gt;" tags return the input unchanged with a null hash.
        /// </summary>
        private static string Private_GetHashFromData(string data, out string hash)
        {
            var hashArray = data.Split(new[] { "<Hash>" }, StringSplitOptions.None);
            if (hashArray.Length != 2)
            {
                // hash is invalid
                hash = null;
                return data;
            }

            hash = hashArray[1];
            hash = hash.Replace("<Hash>", "");
            hash = hash.Replace("</Hash>", "");

            var xmlLicense = hashArray[0];

            return xmlLicense;
        }

        /// <summary>
        /// The computed hex string is UTF-8 encoded and checked with RSA PKCS#1 v1.5 over a SHA-1
        /// digest, so the signer must have signed the same 32-character hex text.
        /// </summary>
        private static bool DoHashesMatch(string hash, string signedHash)
        {
            if (string.IsNullOrEmpty(hash))
            {
                throw new ArgumentException("The hash must not be null or empty.");
            }

            if (string.IsNullOrEmpty(signedHash))
            {
                throw new ArgumentException("The hash to compare with must not be null or empty.");
            }

            // An odd-length signature makes the final two-character Substring throw, and non-hex
            // characters cause a FormatException; both surface as UnknownError.
            var signedBytes = HexStringToByteArray(signedHash);

            // Convert the string into an array of UTF-8 bytes
            var encoder = new UTF8Encoding();

            var encodedBytes = encoder.GetBytes(hash);

            var verifier = new RSACryptoServiceProvider();

            verifier.FromXmlString(PUBLIC_KEY_XML);

            return verifier.VerifyData(encodedBytes, new SHA1CryptoServiceProvider(), signedBytes);
        }

        /// <summary>
        /// Builds a 39-character key of eight 4-hex-digit groups joined by hyphens from the domain
        /// SID and the MachineUUID registry value; returns null if either is unavailable.
        /// </summary>
        private static string Private_GetServerkey()
        {
            string machineGUID = GetMicrosoftMachineGUID();
            Guid myMachineUUID = GetEvdeRexMachineUUID();

            if (string.IsNullOrEmpty(machineGUID) || myMachineUUID == Guid.Empty)
            {
                return null;
            }

            // Create MachineKey
            string serverKey = machineGUID.ToUpper() + myMachineUUID.ToString().ToUpper();
            serverKey.Replace("-", "");

            // The GUID part is in its hyphenated form when hashed, so the hyphens are part of the
            // hashed input.
            List<long> int64Array = GetInt64HashCode(serverKey);

            // BitConverter uses the machine's byte order, so on little-endian hardware each long
            // is written low byte first.
            byte[] int64Bytes1 = BitConverter.GetBytes(int64Array[0]);
            byte[] int64Bytes2 = BitConverter.GetBytes(int64Array[1]);

            string hashAsString = BitConverter.ToString(int64Bytes1).Replace("-", "") + BitConverter.ToString(int64Bytes2).Replace("-", "");
            // Cuts the 32 hex digits into eight groups of four; for example, digits 0–3 form the
            // first group and 28–31 the last.
            hashAsString = hashAsString.Substring(0, 4) + "-" + hashAsString.Substring(4, 4) + "-" + hashAsString.Substring(8, 4) + "-" + hashAsString.Substring(12, 4) + "-" + hashAsString.Substring(16, 4) + "-" + hashAsString.Substring(20, 4) + "-" + hashAsString.Substring(24, 4) + "-" + hashAsString.Substring(28, 4);

            return hashAsString;
        }

        //// Encrypt string using AES encryption
        private static string Private_EncryptString(string stringToEncrypt)
        {
            SimpleAES aes = new SimpleAES(AESEncryptionKey, AESEncryptionVector);
            return aes.Encrypt(stringToEncrypt);
        }

        /// <summary>
        /// Returns 32 uppercase hex digits, 16 bytes, in the same form as the server key before its
        /// hyphens are added. An empty target yields an empty list and indexing it throws.
        /// </summary>
        private static string Private_GenerateHash(string target)
        {
            List<long> int64Array = GetInt64HashCode(target);

            byte[] int64Bytes1 = BitConverter.GetBytes(int64Array[0]);
            byte[] int64Bytes2 = BitConverter.GetBytes(int64Array[1]);

            return BitConverter.ToString(int64Bytes1).Replace("-", "") + BitConverter.ToString(int64Bytes2).Replace("-", "");
        }

        /// <summary>
        /// Hashes the UTF-16LE bytes with SHA-256 and folds 32 bytes into two longs: bytes 0–7 XOR
        /// 8–15, and 16–23 XOR 24–31. Null or empty text returns an empty list.
        /// </summary>
        private static List<long> GetInt64HashCode(string text)
        {
            List<long> results = new List<long>();
            if (string.IsNullOrEmpty(text) == false)
            {
                byte[] uft16Bytes = Encoding.Unicode.GetBytes(text);
                SHA256 sha256 = new SHA256CryptoServiceProvider();
                byte[] sha256Hash = sha256.ComputeHash(uft16Bytes);

                long hashCode1 = BitConverter.ToInt64(sha256Hash, 0);
                long hashCode2 = BitConverter.ToInt64(sha256Hash, 8);
                long hashCode3 = BitConverter.ToInt64(sha256Hash, 16);
                long hashCode4 = BitConverter.ToInt64(sha256Hash, 24);

                results.Add(hashCode1 ^ hashCode2);
                results.Add(hashCode3 ^ hashCode4);
            }
            return results;
        }

        /// <summary>
        /// Binds the local computer through the WinNT directory provider, takes the first child
        /// entry, and returns the domain portion of that entry's objectSID. Any failure, including
        /// a computer with no child entries, returns null.
        /// </summary>
        private static string GetMicrosoftMachineGUID()
        {
            try
            {
                DirectoryEntry machine = new DirectoryEntry(string.Format("WinNT://{0},Computer", Environment.MachineName));
                IEnumerable<DirectoryEntry> machineChildren = machine.Children.Cast<DirectoryEntry>();
                DirectoryEntry diskDrive = machineChildren.First();
                return new SecurityIdentifier((byte[])diskDrive.InvokeGet("objectSID"), 0).AccountDomainSid.Value;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Guid GetEvdeRexMachineUUID()
        {
            return ReadRegKeyGuid(EvdeRex_Cryptography_Reg, MachineUUID);
        }

        /// <summary>
        /// Example: "0AFF" becomes { 0x0A, 0xFF }; the output holds half as many bytes as there are
        /// characters.
        /// </summary>
        private static byte[] HexStringToByteArray(string hexString)
        {
            var outputLength = hexString.Length / 2;
            var output = new byte[outputLength];
            for (var i = 0; i < hexString.Length; i += 2)
            {
                output[i / 2] = (byte)int.Parse(hexString.Substring(i, 2), NumberStyles.HexNumber);
            }

            return output;
        }

        /// <summary>
        /// The value name is upper-cased before the lookup. A missing subkey, a missing value (new
        /// Guid(null) throws), a non-string value or a malformed GUID each yield Guid.Empty.
        /// </summary>
        private static Guid ReadRegKeyGuid(string subKey, string KeyName)
        {
            RegistryKey regKey = baseRegistryKey;

            RegistryKey rk = regKey.OpenSubKey(subKey);

            // if the subkey does not exist, return an empty Guid
            if (rk == null)
            {
                return Guid.Empty;
            }

            try
            {
                return new Guid((string)rk.GetValue(KeyName.ToUpper()));
            }
            catch (Exception)
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// A missing subkey returns string.Empty, but a missing value returns null from GetValue,
        /// so callers test with IsNullOrEmpty. A value that is not a string fails the cast and
        /// returns string.Empty.
        /// </summary>
        private static string ReadRegKeyString(string subKey, string KeyName)
        {
            RegistryKey regKey = baseRegistryKey;

            RegistryKey rk = regKey.OpenSubKey(subKey);

            // if the subkey does not exist, return an empty string
            if (rk == null)
            {
                return string.Empty;
            }

            try
            {
                return (string)rk.GetValue(KeyName.ToUpper());
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion

        #region LicenseValidity Class

        /// <summary>
        /// Errors only accumulate: nothing here clears a flag, so a result can only move from valid
        /// to invalid.
        /// </summary>
        public class LicenseValidity
        {
            #region Constructors
            public LicenseValidity()
            {
                CustomErrorMessage = string.Empty;
                ErrorCode = LicenseErrorCode.NoError;
                ProductVars = new List<LicenseFileProductVariable>();
            }

            /// <summary>
            /// Used for early failures that return before any other check runs, so exactly one flag
            /// is set.
            /// </summary>
            internal LicenseValidity(LicenseErrorCode code)
            {
                CustomErrorMessage = string.Empty;
                ErrorCode = code;
                ProductVars = new List<LicenseFileProductVariable>();
            }
            #endregion

            #region Functions

            internal void SetError(LicenseErrorCode code)
            {
                //NOTE: ORed to the existing Error code.
                this.ErrorCode |= code;
            }

            /// <summary>
            /// A null message only sets the flag. On the first message the AppendLine of the empty
            /// existing text adds a leading blank line.
            /// </summary>
            internal void SetError(LicenseErrorCode code, string customMessage)
            {
                //NOTE: ORed to the existing Error code.
                this.ErrorCode |= code;

                if (customMessage != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(this.CustomErrorMessage.ToString());
                    sb.AppendLine(customMessage);
                    this.CustomErrorMessage = sb.ToString();
                }
            }

            /// <summary>
            /// Reports the combined flags as a decimal number; for example, Expired (0x10) plus
            /// RegistraionKey (0x20) gives "ErrorCode: 48".
            /// </summary>
            public string GetError()
            {
                string errorText = string.Empty;

                if (IsValid == false)
                {
                    errorText = "LicenseFile is not valid. ErrorCode: " + ((int)this.ErrorCode).ToString();
                }
                else
                {
                    errorText = "LicenseFile is valid.";
                }


                return errorText;
            }


            #endregion

            #region Properties
            public bool IsValid
            {
                get
                {
                    bool validity = false;
                    validity = (this.ErrorCode == LicenseErrorCode.NoError);

                    return validity;
                }
            }

            private LicenseErrorCode ErrorCode { get; set; }

            public List<LicenseFileProductVariable> ProductVars { get; private set; }

            private string CustomErrorMessage { get; set; }
            #endregion
        }
        #endregion

        #region Enumeration
        /// <summary>
        /// Member names, through ToString, serve both as registry value names and as the
        /// ProductName expected in the license XML, so renaming a member changes both lookups.
        /// </summary>
        public enum EvdeRexProducts
        {
            FIDS,
            PIDS,
            Paging,
            AMSMonitor,
            IDX100,
            MediaManager
        }

        /// <summary>
        /// Each code is a distinct bit so SetError can OR several together and the combined value
        /// still shows which checks failed.
        /// </summary>
        [FlagsAttribute]
        internal enum LicenseErrorCode
        {
            NoError = 0,
            FilePath = 0x0001,
            File = 0x0002,
            Hash = 0x0004,
            Revoked = 0x0008,
            Expired = 0x0010,
            RegistraionKey = 0x0020,
            ProductName = 0x0040,
            XML = 0x0080,
            UnknownError = 0x0100
        }

        #endregion
    }
}
