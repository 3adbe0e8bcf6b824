/*
 * Tests InstallDownloadPathResolver, which lays out the download cache as root, then game version,
 * source, source id, a version folder and file name. The game version must be one path segment,
 * and a blank or separator-bearing part is refused.
 */
using StarsModInstaller.App.Install;
using Xunit;

namespace StarsModInstaller.App.Tests;

public sealed class InstallDownloadPathResolverTests
{
    /// <summary>
    /// The expected version folder is the mod version, a hyphen and this fixed suffix, and the
    /// resolver must match it exactly.
    /// </summary>
    private const string Sha256Of120 = "9F77034B1EB57D24F21AC7DEB65C9CC99F63B72775E311F1F280AB2B6C2E06A2";
    private static readonly string Root = Path.Combine(Path.GetTempPath(), "downloads");

    [Fact]
    public void ResolveGameVersionDirectory_ReturnsVersionFolderUnderRoot()
    {
        Assert.Equal(
            Path.Combine(Root, "1.27.0.1"),
            InstallDownloadPathResolver.ResolveGameVersionDirectory(Root, "1.27.0.1"));
    }

    [Fact]
    public void ResolveGameVersionDirectory_RefusesVersionThatIsNotOneSegment()
    {
        // Whitespace throws an ArgumentException type, while ".." and a slash throw
        // InvalidOperationException.
        Assert.ThrowsAny<ArgumentException>(() => InstallDownloadPathResolver.ResolveGameVersionDirectory(Root, " "));
        Assert.Throws<InvalidOperationException>(() => InstallDownloadPathResolver.ResolveGameVersionDirectory(Root, ".."));
        Assert.Throws<InvalidOperationException>(() => InstallDownloadPathResolver.ResolveGameVersionDirectory(Root, "1.27/0"));
    }

    [Fact]
    public void Resolve_ReturnsCachedFilePathOfItem()
    {
        InstallCommandItem item = new("wgmods", "42", "1.2.0", "stars.wotmod");

        Assert.Equal(
            Path.Combine(Root, "1.27.0.1", "wgmods", "42", $"1.2.0-{Sha256Of120}", "stars.wotmod"),
            InstallDownloadPathResolver.Resolve(Root, "1.27.0.1", item));
    }

    [Fact]
    public void Resolve_PrefixesReservedDeviceName()
    {
        // A mod version of CON, a reserved Windows device name, gets a "version-" prefix in its
        // folder name.
        string path = InstallDownloadPathResolver.Resolve(Root, "1.27.0.1", new InstallCommandItem("wgmods", "42", "CON", "stars.wotmod"));

        Assert.StartsWith("version-CON-", Path.GetFileName(Path.GetDirectoryName(path)));
    }

    [Fact]
    public void Resolve_RefusesBlankModVersionAndFileNameWithSeparator()
    {
        // Both a whitespace mod version and a file name that contains a slash must throw.
        Assert.Throws<InvalidOperationException>(() =>
            InstallDownloadPathResolver.Resolve(Root, "1.27.0.1", new InstallCommandItem("wgmods", "42", " ", "stars.wotmod")));
        Assert.Throws<InvalidOperationException>(() =>
            InstallDownloadPathResolver.Resolve(Root, "1.27.0.1", new InstallCommandItem("wgmods", "42", "1.2.0", "mods/stars.wotmod")));
    }
}
