/*
 * Base for bindable objects: SetField stores a value and raises PropertyChanged only when Equals
 * finds the new value different.
 */
using System.ComponentModel;

namespace App.Core;

public class ObservableObject : System.ComponentModel.INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(string? propertyName = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    protected bool SetField<T>(ref T field, T value, string? propertyName = null)
    {
        // Equals handles nulls here; returning false lets callers skip their dependent notices.
        if (Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
