/*
 * Reads, writes and deletes values under one registry subkey named at construction. Each call
 * opens or creates the subkey again from BaseRegistryKey, so changing either property redirects
 * later calls.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace FileDownloader.Helper
{
    public class RegistryHelper
    {
        private RegistryKey _baseRegistryKey;
        public RegistryKey BaseRegistryKey
        {
            get
            {
                return _baseRegistryKey;
            }
            set
            {
                _baseRegistryKey = value;
            }
        }

        private string _subKey;
        public string SubKey
        {
            get
            {
                return _subKey;
            }
            set
            {
                _subKey = value;
            }
        }

        public RegistryHelper(RegistryKey baseRegistryKey, string subKey)
        {
            BaseRegistryKey = baseRegistryKey;
            SubKey = subKey;
        }

        /// <summary>
        /// Returns null for a missing subkey, an empty keyName or a missing value. Any other value
        /// is cast to string, so a non-string value throws InvalidCastException.
        /// </summary>
        public string Read(string keyName)
        {
            RegistryKey rk = BaseRegistryKey;
            RegistryKey sk1 = rk.OpenSubKey(SubKey);

            if (sk1 == null || rk == null || string.IsNullOrEmpty(keyName))
                return null;
            else
                return (string)sk1.GetValue(keyName);
        }

        /// <summary>
        /// CreateSubKey makes the subkey if it is absent, so the first write succeeds.
        /// </summary>
        public bool Write(string keyName, object value)
        {
            RegistryKey rk = BaseRegistryKey;
            RegistryKey sk1 = rk.CreateSubKey(SubKey);
            if (sk1 != null) sk1.SetValue(keyName, value);
            return true;
        }

        public bool DeleteKeyValue(string keyName)
        {
            RegistryKey rk = BaseRegistryKey;
            RegistryKey sk1 = rk.CreateSubKey(SubKey);
            if (sk1 == null)
                return true;
            else
            {
                sk1.DeleteValue(keyName);
                return true;
            }
        }

        /// <summary>
        /// Deletes the whole SubKey tree, with all its values, if it exists.
        /// </summary>
        public bool DeleteKey(string keyName)
        {
            RegistryKey rk = BaseRegistryKey;
            RegistryKey sk1 = rk.OpenSubKey(SubKey);
            if (sk1 != null) rk.DeleteSubKeyTree(SubKey);
            return true;
        }

        /// <summary>
        /// Hashes the name's UTF-16 bytes with MD5 and appends the 32 lowercase hex digits to a
        /// fixed path, so the same name always maps to the same subkey.
        /// </summary>
        public static string GetAppRegistrySubKey(string fileName)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.Unicode.GetBytes(fileName));
                StringBuilder sb = new StringBuilder();
                foreach (var value in hash)
                {
                    sb.Append(value.ToString("x2"));
                }
                return @"SOFTWARE\Allario\JalralixDownloader\"+sb;
            }
        }

    }
}
