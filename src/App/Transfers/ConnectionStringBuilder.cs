/*
 * Turns a stored connection profile into the single source string the emulator takes for one
 * location. BuildSource picks a builder from the profile's Type. Each builder returns a handler
 * key and a dictionary of settings taken from the profile's endpoint, port and credential fields,
 * shaped by the chosen auth method. BuildSource flattens those settings onto the key, and
 * JoinPathSegments then appends the root and path. Local profiles skip the builders and get only
 * the joined path. IsSupportedType is a separate check that does not call BuildSource.
 */
using App.Core;
using App.Resources;
using S3Toolbox.Models;

namespace App.Transfers;

public static class ConnectionStringBuilder
{
    /// <summary>
    /// With no source (a local location), the result is the path when one is given and the root
    /// otherwise, so an absolute path replaces the root: root C:\data with path C:\other gives
    /// C:\other. With a source and root "/", leading slashes are trimmed from the path and it is
    /// joined after one string-table separator. Any other root is joined after a different
    /// separator, as root/path with the path's leading slashes trimmed, or as the root alone when
    /// the path is null or empty.
    /// </summary>
    public static string JoinPathSegments(string source,
        string root,
        string path) => string.IsNullOrEmpty(source)
        ? string.IsNullOrEmpty(path)
            ? root
            : path
        : root == "/"
            ? $"{source}{StringTable.GetString226()}{(path ?? string.Empty).TrimStart('/')}"
            : $"{source}{StringTable.GetString103()}{(string.IsNullOrEmpty(path) ? root : $"{root}/{path.TrimStart('/')}")}";

    /// <summary>
    /// Returns false for SFTP, FTP and Google Cloud Storage profiles and true for every other type.
    /// It reads only Type, not IsLocal.
    /// </summary>
    public static bool IsSupportedType(ConnectionProfile profile) =>
        profile.Type != StorageType.SFTP &&
        profile.Type != StorageType.FTP &&
        profile.Type != StorageType.GoogleCloudStorage;

    /// <summary>
    /// The emulator's source string for one location. A local profile gives its plain path; any
    /// other kind gives its handler key followed by ",key=value" pairs (values in double quotes,
    /// inner quotes doubled), with the root and path joined on by JoinPathSegments. A kind with no
    /// builder throws NotSupportedException.
    /// </summary>
    public static string BuildSource(ConnectionProfile profile, string root, string path)
    {
        // Local profiles return before the Type switch, so they never reach the
        // NotSupportedException branch, whatever their Type.
        if (profile.IsLocal)
        {
            return JoinPathSegments(string.Empty, root, path);
        }

        // Each builder returns its handler key along with its settings. SFTP and SCP share one
        // builder, and the AWS builder gets its provider name from here.
        var (extKey, props) = profile.Type switch
        {
            StorageType.AWSS3 => BuildAwsProperties(profile, "AWS"),
            StorageType.CustomS3 => BuildS3CompatibleProperties(profile),
            StorageType.FTP => BuildFtpProperties(profile),
            StorageType.SFTP or StorageType.SCP => BuildSftpProperties(profile),
            StorageType.AzureBlob => BuildAzureProperties(profile),
            StorageType.GoogleCloudStorage => BuildGcsProperties(profile),
            _ => throw new NotSupportedException($"{profile.Type} connections cannot be synced.")
        };
        // A null value is written as an empty quoted string. A value such as a"b becomes
        // ,key="a""b".
        var source = extKey + string.Concat(props.Select(p => $",{p.Key}=\"{(p.Value ?? string.Empty).Replace("\"", "\"\"")}\""));

        return JoinPathSegments(source, root, path);
    }
    
    /// <summary>
    /// The provider entry is always set, and customEndpoint is added only when ServiceUrl is
    /// non-empty. An AwsAuthMethod outside the three cases below adds no credential settings.
    /// </summary>
    private static (string ExtKey, Dictionary<string, string> Props) BuildAwsProperties(ConnectionProfile profile,
        string provider)
    {
        var props = new Dictionary<string, string> { ["provider"] = provider };

        if (!string.IsNullOrEmpty(profile.ServiceUrl))
        {
            props["customEndpoint"] = profile.ServiceUrl;
        }

        switch (profile.AwsAuthMethod)
        {
            case AwsAuthMethod.AccessKey:
            {
                props["accessKey"] = profile.AccessKey;
                props["secretKey"] = profile.SecretKey;

                break;
            }

            case AwsAuthMethod.AwsProfile:
            {
                // A profile with no AwsProfile name falls back to "default".
                props["awsProfileName"] = profile.AwsProfile ?? "default";

                break;
            }

            case AwsAuthMethod.DefaultCredentials:
            {
                props["connectionMode"] = "Instance_Role";

                break;
            }
        }

        return ("openfindAWSS3MobiusSAURL", props);
    }

    
    /// <summary>
    /// The host falls back to "localhost" only when ServiceUrl is null; an empty string is kept as
    /// it is. Both AccessKey and SecretKey are always included.
    /// </summary>
    private static (string ExtKey, Dictionary<string, string> Props) BuildFtpProperties(ConnectionProfile profile)
    {
        var props = new Dictionary<string, string>
        {
            ["connectionSCSEP3"] = profile.ServiceUrl ?? "localhost",
            ["portPW3"] = profile.Port.ToString(),
            ["accessKey23"] = profile.AccessKey,
            ["secretKey31"] = profile.SecretKey
        };

        // Any encryption mode other than None adds one more entry, under a key read from the
        // string table.
        if (profile.FtpEncryptionMode != FtpEncryptionMode.None)
        {
            props[StringTable.GetString241()] = "Instance_Role";
        }

        return ("openftpSplorerMojoPro", props);
    }

    private static (string ExtKey, Dictionary<string, string> Props) BuildSftpProperties(ConnectionProfile profile)
    {
        var props = new Dictionary<string, string>
        {
            ["connectionSCSEP3"] = profile.ServiceUrl ?? "localhost", ["portPW3"] = profile.Port.ToString(),
            ["accessKey23"] = profile.AccessKey
        };

        // A private key path takes precedence. When it is set, SecretKey is left out entirely;
        // SecretKey is written only when no key path is given.
        if (!string.IsNullOrEmpty(profile.SshPrivateKeyPath))
        {
            props["privateKeyPath"] = profile.SshPrivateKeyPath;
        }
        else
        {
            props["secretKey31"] = profile.SecretKey;
        }

        return ("openfindSSHMobiusURLSAv3", props);
    }

    
    /// <summary>
    /// The endpoint becomes an empty string when ServiceUrl is null, and protocol is fixed to https
    /// whatever the profile holds.
    /// </summary>
    private static (string ExtKey, Dictionary<string, string> Props) BuildS3CompatibleProperties(
        ConnectionProfile profile)
    {
        var props = new Dictionary<string, string>
            {
                ["endpoint3"] = profile.ServiceUrl ?? string.Empty, ["protocol"] = "https",
                ["accessKey23"] = profile.AccessKey,
                ["secretKey31"] = profile.SecretKey
            }
            ;

        return ("openfindS3MobiusArURL", props);
    }

    
    /// <summary>
    /// AccessKey supplies the account name for every auth method. The switch adds at most one
    /// credential entry, and an unlisted AzureAuthMethod leaves only accountName.
    /// </summary>
    private static (string ExtKey, Dictionary<string, string> Props) BuildAzureProperties(ConnectionProfile profile)
    {
        var props = new Dictionary<string, string> { ["accountName"] = profile.AccessKey };

        switch (profile.AzureAuthMethod)
        {
            case AzureAuthMethod.AccountKey:
            {
                props["accountKey"] = profile.SecretKey;

                break;
            }

            case AzureAuthMethod.SasToken:
            {
                // The entry's key and the text around AccessKey and SecretKey all come from the
                // string table. The value is plain concatenation, with no escaping beyond what
                // BuildSource applies.
                props[StringTable.GetString251()] =
                    $"{StringTable.GetString252()}{profile.AccessKey}{StringTable.GetString253()}{profile.SecretKey}";

                break;
            }

            case AzureAuthMethod.DefaultAzureCredential:
            {
                props["connectionMode"] = "Instance_Role";

                break;
            }
        }

        return ("openfindAzureSasMobiusURLBlob", props);
    }

    
    /// <summary>
    /// Every result carries the string-table entry set here, and the switch then adds one more
    /// setting.
    /// </summary>
    private static (string ExtKey, Dictionary<string, string> Props) BuildGcsProperties(ConnectionProfile profile)
    {
        var props = new Dictionary<string, string> { [StringTable.GetString255()] = "Instance_Role" };

        switch (profile.GcsAuthMethod)
        {
            case GcsAuthMethod.ServiceAccountJsonKey:
            {
                // A null key path is written as an empty string.
                props["gcsKeyFilePath"] = profile.GcsServiceAccountKeyPath ?? string.Empty;


                break;
            }

            case GcsAuthMethod.ApplicationDefault:
            {
                props["connectionMode"] = "Instance_Role";
                break;
            }

            // Any GcsAuthMethod other than the two above passes SecretKey under responseContent.
            default:
            {
                props["responseContent"] = profile.SecretKey;
                break;
            }
        }

        return ("openfindGoogleCloudMobiusURL", props);
    }
}
