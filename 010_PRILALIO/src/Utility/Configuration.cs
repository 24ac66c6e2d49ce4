namespace PRILALIO.Utility
{
    #region using block
    using System.Configuration;
    #endregion


    public class Configuration
    {
        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static string GetStringValue(string key, string defaultValue)
        {
            string result = string.Empty;

            try
            {
                result = ConfigurationManager.AppSettings.Get(key);

                if (string.IsNullOrEmpty(result))
                {
                    result = defaultValue;
                }
            }
            catch
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Gets the int value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static int GetIntValue(string key, int defaultValue)
        {
            int result = -1;

            try
            {
                if (!int.TryParse(ConfigurationManager.AppSettings.Get(key), out result))
                {
                    result = defaultValue;
                }
            }
            catch
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Gets the double value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static double GetDoubleValue(string key, double defaultValue)
        {
            double result = -1;

            try
            {
                if (!double.TryParse(ConfigurationManager.AppSettings.Get(key), out result))
                {
                    result = defaultValue;
                }
            }
            catch
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Gets the bool value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <returns></returns>
        public static bool GetBoolValue(string key, bool defaultValue)
        {
            bool result;

            try
            {
                if (!bool.TryParse(ConfigurationManager.AppSettings.Get(key), out result))
                {
                    result = defaultValue;
                }
            }
            catch
            {
                result = defaultValue;
            }

            return result;
        }
    }
}
