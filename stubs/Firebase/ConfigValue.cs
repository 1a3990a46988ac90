// Stand-in for Firebase.RemoteConfig.ConfigValue (Firebase): one config value, read as a number or a string (0 or "" when unset).
using System;
using System.Globalization;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly object _value;

        internal ConfigValue(object value)
        {
            _value = value;
        }

        public double DoubleValue
        {
            get { return Convert.ToDouble(_value, CultureInfo.InvariantCulture); }
        }

        public string StringValue
        {
            get { return Convert.ToString(_value, CultureInfo.InvariantCulture); }
        }
    }
}
