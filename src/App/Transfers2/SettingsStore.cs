/*
 * Builds the path of a settings file inside a folder under the user's roaming application-data
 * directory and creates that folder when the store is constructed, and keeps a nested helper that
 * reports an exception in an error dialog.
 */
using System;
using System.IO;
using App.Core;
using App.Resources;
using S3Toolbox.Views;

namespace App.Transfers2;

public partial class SettingsStore : IProfileStore
{
	private const string SettingsFileName = "settings.json";

	private readonly string _settingsPath;

	private AppSettings _settings;

	public SettingsStore()
	{
		string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.FJ());
		_settingsPath = Path.Combine(folder, StringTable.fl());
		if (!Directory.Exists(folder))
		{
			Directory.CreateDirectory(folder);
		}
	}

	private sealed class AlertContext
	{
		public Exception Error;

		/// <summary>
		/// The dialog text is a string-table prefix followed by the exception's message, so Error
		/// must be set before this is called.
		/// </summary>
		internal void ShowError()
		{
			AlertDialog.ShowError(StringTable.hW() + Error.Message, StringTable.hw(), null);
		}
	}
}
