/*
 * Plain window whose constructor only builds its markup-defined content and whose close handler
 * closes it; it keeps no state of its own, so everything it shows comes from its XAML.
 */
namespace ElraRel
{
    using AutoUpdater;
    using System.Data.Odbc;
    using System.Data.OleDb;
    using System.IO.Compression;
    using System.Security.Cryptography;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using WpfAnimatedGif;

    public partial class QuickStartGuideFTS : Window
    {
        #region "Constructors"
        public QuickStartGuideFTS()
        {
            this.InitializeComponent();
        }
        #endregion

        #region "Methods"

        #endregion

        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


    }
}
