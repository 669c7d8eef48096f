/*
 * Reads, changes and persists settings by name over an ApplicationSettingsBase, whose indexer does
 * the work. Set changes only the values in memory until Save writes them.
 */
using System.Configuration;

namespace CTI.Core.Configuration
{
    public interface IConfigurationStore
    {
        T Get<T>(string key);
        void Set(string key, object value);
        void Save();
    }

    /// <summary>
    /// Reads and writes the settings of the program by their names.
    /// </summary>
    public class SettingsConfigurationStore : IConfigurationStore
    {
        private readonly ApplicationSettingsBase _settings;

        public SettingsConfigurationStore(ApplicationSettingsBase settings)
        {
            _settings = settings;
        }

        public T Get<T>(string key)
        {
            // An unboxing cast needs the exact type. Get<int> works on an Int32 setting, Get<long>
            // on the same setting throws InvalidCastException, and Get<object> works for any
            // setting.
            return (T)_settings[key];
        }

        public void Set(string key, object value)
        {
            _settings[key] = value;
        }

        public void Save()
        {
            _settings.Save();
        }
    }
}
