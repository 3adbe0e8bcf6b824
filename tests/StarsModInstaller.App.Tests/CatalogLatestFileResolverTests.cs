/*
 * Tests how CatalogLatestFileResolver picks a CatalogModFile for a CatalogMod. An exact
 * name-and-version match wins. A blank latest version falls back to the newest upload with that
 * name. A null mod, a null marker or no match gives null.
 */
using StarsModInstaller.App.Catalog;
using Xunit;

namespace StarsModInstaller.App.Tests;

public sealed class CatalogLatestFileResolverTests
{
    /// <summary>
    /// The two stars.wotmod uploads differ in version and time. OtherFile is the newest of all but
    /// has another name, so the fallback must filter by name before taking the newest upload.
    /// </summary>
    private static readonly CatalogModFile OldUpload = new("stars.wotmod", "1.0.0", new DateTimeOffset(2026, 1, 1, 0, 0, 0, TimeSpan.Zero));
    private static readonly CatalogModFile NewUpload = new("stars.wotmod", "1.1.0", new DateTimeOffset(2026, 2, 1, 0, 0, 0, TimeSpan.Zero));
    private static readonly CatalogModFile OtherFile = new("other.wotmod", "1.0.0", new DateTimeOffset(2026, 3, 1, 0, 0, 0, TimeSpan.Zero));
    private static readonly CatalogModFile[] Files = [OtherFile, OldUpload, NewUpload];

    [Fact]
    public void Resolve_ReturnsFileMatchingLatestNameAndVersion()
    {
        CatalogMod mod = new(new CatalogLatestFile("stars.wotmod", "1.0.0"), Files);

        Assert.Same(OldUpload, CatalogLatestFileResolver.Resolve(mod));
    }

    [Fact]
    public void Resolve_WithoutLatestVersion_ReturnsNewestUploadOfThatName()
    {
        // A version made only of whitespace counts as blank.
        CatalogMod mod = new(new CatalogLatestFile("stars.wotmod", " "), Files);

        Assert.Same(NewUpload, CatalogLatestFileResolver.Resolve(mod));
    }

    [Fact]
    public void Resolve_ReturnsNullForMissingModLatestOrMatch()
    {
        Assert.Null(CatalogLatestFileResolver.Resolve(null));
        Assert.Null(CatalogLatestFileResolver.Resolve(new CatalogMod(null, Files)));
        Assert.Null(CatalogLatestFileResolver.Resolve(new CatalogMod(new CatalogLatestFile("stars.wotmod", "2.0.0"), Files)));
    }
}
