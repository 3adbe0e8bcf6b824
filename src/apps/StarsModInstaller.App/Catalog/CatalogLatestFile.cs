/*
 * Latest-file marker of a catalog entry: a file name plus an optional mod version.
 */
namespace StarsModInstaller.App.Catalog;

internal sealed record CatalogLatestFile(string FileName, string? ModVersion);
