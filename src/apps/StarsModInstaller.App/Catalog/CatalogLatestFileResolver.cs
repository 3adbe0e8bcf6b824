/*
 * Picks the file entry a catalog mod marks as its latest, matching file name exactly and, when a
 * latest version is set, that version too; returns null when nothing matches.
 */
namespace StarsModInstaller.App.Catalog;

internal static class CatalogLatestFileResolver
{
    public static CatalogModFile? Resolve(CatalogMod? mod)
    {
        if (mod is null || string.IsNullOrWhiteSpace(mod.Latest?.FileName))
        {
            return null;
        }

        var candidates = mod.Files.Where(file => string.Equals(file.FileName, mod.Latest.FileName, StringComparison.Ordinal));
        if (!string.IsNullOrWhiteSpace(mod.Latest.ModVersion))
        {
            return candidates.FirstOrDefault(file => string.Equals(file.ModVersion, mod.Latest.ModVersion, StringComparison.Ordinal));
        }

        // With no latest version, files sharing the name are ranked by newest UpdatedAt.
        return candidates.OrderByDescending(file => file.UpdatedAt).FirstOrDefault();
    }
}
