/*
 * One item to install, given by source, source id, mod version and file name.
 */
namespace StarsModInstaller.App.Install;

internal sealed record InstallCommandItem(string Source, string SourceId, string ModVersion, string FileName);
