using App.Core;

namespace App.Storage;

public partial class CredentialStore
{
    public Task<IEnumerable<ConnectionProfile>> GetConnectionsAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    public Task<ConnectionProfile> GetConnectionAsync(string name) => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    public Task AddConnectionAsync(ConnectionProfile profile) => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    public Task RemoveConnectionAsync(string name) => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    public Task<IEnumerable<string>> GetConnectionNamesAsync() => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
    public Task UpdateConnectionAsync(ConnectionProfile profile) => throw new NotImplementedException("Saved connections: list, add, edit, delete, test, and the per-kind credential helpers");
}
