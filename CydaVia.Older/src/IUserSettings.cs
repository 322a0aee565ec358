using System.ComponentModel;

namespace CydaVia
{
    /// <summary>
    /// Represents an abstraction for user settings for cross platform. 
    /// </summary>
    public interface IUserSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Registers user settings value with initial value.
        /// </summary>
        /// <typeparam name="T">User setting value type.</typeparam>
        /// <param name="name">User setting name.</param>
        /// <param name="defaultValue">Default value.</param>
        void Register<T>(string name, T defaultValue);

        /// <summary>
        /// Returns whether the source contains the specified name or not.
        /// </summary>
        /// <param name="name">User setting name</param>
        bool Contains(string name);

        /// <summary>
        /// Retrieves user setting value for the given name.
        /// </summary>
        /// <typeparam name="T">User setting value type.</typeparam>
        /// <param name="name">User setting name.</param>
        /// <param name="defaultValue">Default value.</param>
        T Get<T>(string name, T defaultValue);

        /// <summary>
        /// Set user settings value for the given name.
        /// </summary>
        /// <typeparam name="T">User setting value type.</typeparam>
        /// <param name="name">User setting name.</param>
        /// <param name="value">Value.</param>
        void Set<T>(string name, T value);

        /// <summary>
        /// Reload user settings.
        /// </summary>
        void Reload();

        /// <summary>
        /// Persist user settings.
        /// </summary>
        void Save();

        /// <summary>
        /// Upgrade the settings for an application update.
        /// </summary>
        void Upgrade();
    }
}
