/*
 * Main window that shows the changelog when it is built.
 */
using System.IO;
using System.Windows;

namespace StarsModInstaller.App.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // Reads CHANGELOG.md from the app's base directory, so if that file is absent, building
        // the window throws.
        ChangelogViewer.Document = ChangelogDocumentBuilder.Create(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "CHANGELOG.md")));
    }
}
