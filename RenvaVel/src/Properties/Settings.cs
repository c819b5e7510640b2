/*
 * Holds one user-scoped string setting, read and written through the settings base indexer. One
 * synchronized instance is shared through Default.
 */
using System.Configuration;

namespace RenvaVel.Properties
{
	/// <summary>
	/// User settings, kept between runs by Save().
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());
		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// Starts empty until a value is set and saved.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("")]
		public string XMLConfigLocation
		{
			get { return (string)this["XMLConfigLocation"]; }
			set { this["XMLConfigLocation"] = value; }
		}
	}
}
