namespace ElraRel
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for App.xaml: the application opens MainWindow.xaml at start-up.
    /// </summary>
    public partial class App : Application
    {
    }
}
