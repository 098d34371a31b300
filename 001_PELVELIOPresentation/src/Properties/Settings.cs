/*
 * The user's settings: whether the welcome dialog shows at start.
 */
using System.Configuration;

namespace PELVELIO.Presentation.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single shared instance so that it can be used from several
        /// threads.
        /// </summary>
        private static readonly Settings DefaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return DefaultInstance; }
        }

        /// <summary>
        /// A user-scoped value that reads as true until the user saves another one.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowWelcome
        {
            // Reads through the settings indexer, by the property's name.
            get { return (bool)this["ShowWelcome"]; }
            set { this["ShowWelcome"] = value; }
        }
    }
}
