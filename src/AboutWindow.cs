namespace ElraRel
{
    using System.Reflection;
    using System.Windows;

    public partial class AboutWindow : Window
    {
        #region "Constructors"
        /// <summary>
        /// Window with only a close menu item and a label naming the program and its assembly
        /// version.
        /// </summary>
        public AboutWindow()
        {
            this.InitializeComponent();
            AssemblyName thisAssembly = Assembly.GetExecutingAssembly().GetName();
            this.AboutInfo.Content = thisAssembly.Name + " " + thisAssembly.Version;
        }
        #endregion

        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
