/*
 * Builds the cache path for a downloaded mod file as root, game version, source, source id, mod
 * version folder, then file name. Every supplied part except the mod version must be one plain
 * path segment. The mod version is instead rewritten into a file-system-safe folder name with a
 * hash suffix. Resolve builds on ResolveGameVersionDirectory, and both re-check after GetFullPath
 * that the result stays under its parent folder, throwing InvalidOperationException otherwise.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace StarsModInstaller.App.Install;

internal static class InstallDownloadPathResolver
{
    public static string ResolveGameVersionDirectory(string downloadsRoot, string targetWotGameVersion)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(downloadsRoot);
        ArgumentException.ThrowIfNullOrWhiteSpace(targetWotGameVersion);
        ValidateSegment(targetWotGameVersion, nameof(targetWotGameVersion));

        // The trailing separator makes the prefix check exact: without it, root C:\dl would accept
        // C:\dl-old\1.0 as inside.
        string rootPath = EnsureTrailingSeparator(Path.GetFullPath(downloadsRoot));
        string versionPath = Path.GetFullPath(Path.Combine(rootPath, targetWotGameVersion));
        // Compared case-insensitively, so a differently cased but equal prefix still passes.
        if (!versionPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidOperationException(
                $"Download directory for '{targetWotGameVersion}' resolves outside the downloads root.");
        }

        return versionPath;
    }

    public static string Resolve(string downloadsRoot, string targetWotGameVersion, InstallCommandItem item)
    {
        ArgumentNullException.ThrowIfNull(item);
        ValidateSegment(item.Source, nameof(item.Source));
        ValidateSegment(item.SourceId, nameof(item.SourceId));
        // The version is normalized rather than validated, so versions holding characters invalid
        // in file names are still accepted.
        string modVersion = NormalizeModVersion(item.ModVersion);
        ValidateSegment(item.FileName, nameof(item.FileName));

        string gameVersionPath = EnsureTrailingSeparator(ResolveGameVersionDirectory(downloadsRoot, targetWotGameVersion));
        string filePath = Path.GetFullPath(Path.Combine(
            gameVersionPath,
            item.Source,
            item.SourceId,
            modVersion,
            item.FileName));
        if (!filePath.StartsWith(gameVersionPath, StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidOperationException(
                $"Download path for '{item.FileName}' resolves outside the game-version cache directory.");
        }

        return filePath;
    }

    private static string NormalizeModVersion(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new InvalidOperationException("ModVersion must be provided.");
        }

        char[] invalidCharacters = Path.GetInvalidFileNameChars();
        // Each character invalid in a file name becomes '_'.
        string pathSafeVersion = new(value.Select(character =>
            Array.IndexOf(invalidCharacters, character) >= 0 ? '_' : character).ToArray());
        // Trailing dots and spaces are dropped, since Windows strips them from folder names.
        pathSafeVersion = pathSafeVersion.TrimEnd('.', ' ');
        // The part before the first dot is checked against Windows device names, so "con.1" is
        // tested as "CON".
        string deviceName = pathSafeVersion.Split('.', StringSplitOptions.None)[0].TrimEnd(' ');
        bool reservedDeviceName =
            deviceName.Equals("CON", StringComparison.OrdinalIgnoreCase)
            || deviceName.Equals("PRN", StringComparison.OrdinalIgnoreCase)
            || deviceName.Equals("AUX", StringComparison.OrdinalIgnoreCase)
            || deviceName.Equals("NUL", StringComparison.OrdinalIgnoreCase)
            || (deviceName.Length == 4
                && (deviceName.StartsWith("COM", StringComparison.OrdinalIgnoreCase)
                    || deviceName.StartsWith("LPT", StringComparison.OrdinalIgnoreCase))
                && "123456789¹²³".Contains(deviceName[3]));
        // A reserved name or any changed character gets a "version-" prefix, e.g. "1.0/beta"
        // becomes "version-1.0_beta".
        if (reservedDeviceName || !string.Equals(pathSafeVersion, value, StringComparison.Ordinal))
        {
            pathSafeVersion = $"version-{pathSafeVersion}";
        }

        // The hash is taken from the original text, so two versions that sanitize to the same text
        // still get different folders; SHA-256 gives 64 hex characters.
        string hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value)));
        string candidate = $"{pathSafeVersion}-{hash}";
        // Names over 255 characters fall back to "version-" plus the hash, 72 characters in all.
        return candidate.Length <= 255 ? candidate : $"version-{hash}";
    }

    private static void ValidateSegment(string value, string name)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new InvalidOperationException($"{name} must be provided.");
        }

        // A value counts as one segment only if it has no slashes, GetFileName leaves it
        // unchanged, and it is neither "." nor "..".
        bool isSinglePathSegment = !value.Contains('/')
            && !value.Contains('\\')
            && string.Equals(Path.GetFileName(value), value, StringComparison.Ordinal)
            && value != "."
            && value != "..";
        if (!isSinglePathSegment || value.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        {
            throw new InvalidOperationException($"{name} '{value}' is not a valid download path segment.");
        }
    }

    private static string EnsureTrailingSeparator(string path) =>
        path.EndsWith(Path.DirectorySeparatorChar)
            ? path
            : $"{path}{Path.DirectorySeparatorChar}";
}
