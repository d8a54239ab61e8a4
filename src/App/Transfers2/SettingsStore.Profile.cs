using System.Text.Json;
using System.Windows;
using App.Core;
using App.Transfers;

namespace App.Transfers2;

public partial class SettingsStore
{
	private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };

	/// <summary>
	/// Keeps the settings in the given file instead of the per-user folder.
	/// </summary>
	internal SettingsStore(string settingsPath)
	{
		_settingsPath = settingsPath;
	}

	/// <summary>
	/// A missing or unreadable file gives the defaults. Each caller gets its own copy of the
	/// settings read once and kept.
	/// </summary>
	public async Task<AppSettings> LoadProfileAsync()
	{
		if (_settings == null)
		{
			try
			{
				string json = await File.ReadAllTextAsync(_settingsPath).ConfigureAwait(false);
				_settings = JsonSerializer.Deserialize<AppSettings>(json) ?? new AppSettings();
			}
			catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException)
			{
				_settings = new AppSettings();
			}
		}
		return _settings.Clone();
	}

	/// <summary>
	/// Writes through a side file, so a failed save leaves the last file whole; the failure is
	/// shown to the user.
	/// </summary>
	public async Task SaveProfileAsync(AppSettings settings)
	{
		try
		{
			string json = JsonSerializer.Serialize(settings, JsonOptions);
			await Task.Run(() =>
			{
				Directory.CreateDirectory(Path.GetDirectoryName(_settingsPath)!);
				SafeFileWriter.WriteAndReplace(_settingsPath, json);
			});
			_settings = settings.Clone();
		}
		catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
		{
			ShowError(ex);
		}
	}

	/// <summary>
	/// Shows the error on the UI thread. Kept out of the save itself, which then runs without WPF.
	/// </summary>
	private static void ShowError(Exception error)
	{
		AlertContext alert = new AlertContext { Error = error };
		Application.Current?.Dispatcher.Invoke(alert.ShowError);
	}

	public Task ClearProfileAsync()
	{
		File.Delete(_settingsPath);
		_settings = null;
		return Task.CompletedTask;
	}
}
