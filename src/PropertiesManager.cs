namespace Logger
{
    /// <summary>
    /// MainWindow constructs this once for its side effect: the program's properties,
    /// Properties.Settings, are loaded.
    /// </summary>
    public class PropertiesManager
    {
        public PropertiesManager()
        {
            ElraRel.Properties.Settings.Default.Reload();
        }
    }
}
