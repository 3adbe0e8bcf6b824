/*
 * Catalog entry that pairs an optional latest-file marker with its list of uploaded files.
 */
namespace StarsModInstaller.App.Catalog;

internal sealed record CatalogMod(CatalogLatestFile? Latest, IReadOnlyList<CatalogModFile> Files);
