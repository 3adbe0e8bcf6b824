using System.Windows;

namespace StarsModInstaller.App;

public partial class App : Application
{
}
