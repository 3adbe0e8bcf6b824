/*
 * One uploaded catalog file, with its name, mod version and upload time.
 */
namespace StarsModInstaller.App.Catalog;

internal sealed record CatalogModFile(string FileName, string ModVersion, DateTimeOffset UpdatedAt);
