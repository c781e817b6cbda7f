/*
 * Defines the state kept for each open tab of a transfer window, plus a few string helpers. Each
 * TabItemSession pairs a TabItem with its TransferSession, and ReconfigureButtons rebuilds that
 * tab's header as a grid holding the title label, a save button and a close button. The buttons
 * carry the session Index in their Tag, and their clicks go to MainWindow handlers. TabItemSession
 * reaches the window through a static field shared by every session, so setMainWindow has to run
 * before any header is built. TransferSession holds one tab's worker references, control
 * references, credentials, open file readers and progress counters as public fields. Extensions
 * adds substring and search methods that clamp indexes or return an empty string for the
 * out-of-range cases they test.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.ComponentModel;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Threading;

using System.Threading;


using ElraRel;
using DataTransfer;
using System.Windows.Controls.Primitives;
using Microsoft.VisualBasic.FileIO;

namespace ElraRel
{
    public partial class MainWindow : Window
    {
        public static RoutedCommand CloseAppCommand = new RoutedCommand();
        public static RoutedCommand NewSessionCommand = new RoutedCommand();
        public class TabItemSession
        {
            public static void setMainWindow(MainWindow main) { m_window = main; }
            public string Title { get { return m_title; } set { m_title = value; } }
            public int Index { get { return m_index; } set { m_index = value; } }
            public TabItem Tab { get { return m_tab; } set { m_tab = value; } }
            /// <summary>
            /// ReconfigureButtons shows Previous_title, not Title, in the header. The constructor
            /// sets both to the same value.
            /// </summary>
            public string Previous_title { get { return m_previous_title; } set { m_previous_title = value; } }
            public TransferSession TransferSession { get { return m_transferSession; } set { m_transferSession = value; } }
            private string m_title = "";
            private string m_previous_title = "";
            private int m_index = 0;
            private TabItem m_tab = null;
            private TransferSession m_transferSession = null;
            /// <summary>
            /// This single reference is shared by all sessions and stays null until setMainWindow
            /// runs. ReconfigureButtons dereferences it for both button styles and both click
            /// handlers.
            /// </summary>
            public static MainWindow m_window = null;
            public TabItemSession( string sTitle, int nIndex, TabItem oTab, TransferSession oTransferSession )
            {
                Title = sTitle; Previous_title = sTitle; Index = nIndex; Tab = oTab; m_transferSession = oTransferSession;
            }

            /// <summary>
            /// Each call replaces the tab's whole header with a new grid and new buttons. Calling
            /// it again after Index changes therefore re-tags the buttons and subscribes the
            /// handlers on fresh buttons, and the old buttons leave with the old header.
            /// </summary>
            public void ReconfigureButtons()
            {
                Tab.Tag = Index.ToString(); //without a doubt very important to have equal success
                // The layout is one 25-pixel row with three columns. An auto-width column holds
                // the title, and two fixed 25-pixel columns hold the 17-pixel save button and the
                // 15-pixel close button.
                Grid header = new System.Windows.Controls.Grid();

                ColumnDefinition gridCol1 = new ColumnDefinition();
                gridCol1.Width = new GridLength(0, GridUnitType.Auto);

                ColumnDefinition gridCol2 = new ColumnDefinition();
                gridCol2.Width = new GridLength(25, GridUnitType.Pixel);

                ColumnDefinition gridCol3 = new ColumnDefinition();
                gridCol3.Width = new GridLength(25, GridUnitType.Pixel);

                RowDefinition gridRow1 = new RowDefinition();
                gridRow1.Height = new GridLength(25, GridUnitType.Pixel);

                header.RowDefinitions.Add(gridRow1);
                header.ColumnDefinitions.Add(gridCol1);
                header.ColumnDefinitions.Add(gridCol2);
                header.ColumnDefinitions.Add(gridCol3);

                // Clipping keeps anything taller or wider than the grid, such as a large label,
                // from drawing outside the header.
                header.ClipToBounds = true;

                System.Windows.Controls.Label lblTxt = new System.Windows.Controls.Label();
                lblTxt.Content = Previous_title;

                header.Children.Add(lblTxt);
                System.Windows.Controls.Grid.SetRow(lblTxt, 0);
                System.Windows.Controls.Grid.SetColumn(lblTxt, 0);

                // The style is looked up by key and cast with as, so a missing or non-Style entry
                // leaves the button with a null Style rather than throwing.
                Style closetab = m_window.CloseTab["CrossButton"] as Style;

                CrossButton cbtn = new CrossButton();
                cbtn.Style = closetab;
                cbtn.Width = 15.0; cbtn.Height = 15.0;

                cbtn.IsEnabled = true;
                cbtn.Name = "crossCntrl";
                // The close and save buttons get the same Index string as the tab, so the sender
                // passed to either click handler carries a Tag equal to the tab's Tag.
                cbtn.Tag = Index.ToString();
                cbtn.Click += m_window.handle_close_tab_click;
                // Z-index 80 draws the button above other children of the header grid wherever
                // they overlap.
                Panel.SetZIndex(cbtn, 80);

                header.Children.Add(cbtn);
                Grid.SetRow(cbtn, 0);
                Grid.SetColumn(cbtn, 2);

                Style savetab = m_window.SaveTab["SaveButton"] as Style;

                SaveButton scbtn = new SaveButton();
                scbtn.Style = savetab;
                scbtn.Width = 17.0; scbtn.Height = 17.0;
                scbtn.IsEnabled = true;
                Panel.SetZIndex(scbtn, 80);
                scbtn.Tag = Index.ToString();
                scbtn.Click += m_window.handle_save_tab_click;
                header.Children.Add(scbtn);
                Grid.SetRow(scbtn, 0);
                // The save button goes in the middle column, which leaves the close button at the
                // far right of the header.
                Grid.SetColumn(scbtn, 1);

                Tab.Header = header;
                // Selecting the tab here makes the tab whose header was just rebuilt the active
                // one.
                Tab.IsSelected = true;
            }
        };
        public class ComboboxItem
        {
            public String Text { get; set; }
            public object Value { get; set; }

            /// <summary>
            /// Value is typed object, but this constructor takes only a string, so items built here
            /// hold strings until Value is reassigned.
            /// </summary>
            public ComboboxItem(String text, String value)
            {
                Text = text;
                Value = value;
            }

            //you should implement overriding of ToString() that will select what
            //will be shown in the combo box
            //if not, you will get class name displayed
            public override string ToString()
            {
                return Text;
            }
        }
        /// <summary>
        /// Pairs a column name with an integer index. The fields default to an empty string and 0
        /// until the constructor overwrites them.
        /// </summary>
        public class ColumnName
        {
            public string NameCol { get { return m_nameCol; } set { m_nameCol = value; } }
            public int IdxCol { get { return m_idxCol; } set { m_idxCol = value; } }
            private string m_nameCol = "";
            private int m_idxCol = 0;
            public ColumnName(string name, int index)
            {
                NameCol = name;
                IdxCol = index;
            }
        }
        /// <summary>
        /// Pairs a name with a long hash that the caller supplies; nothing here computes or checks
        /// the hash.
        /// </summary>
        public class SearchUnit
        {
            public string Name { get { return m_name; } set { m_name = value; } }
            public long Hash { get { return m_hash; } set { m_hash = value; } }
            private string m_name = "";
            private long m_hash = 0;

            public SearchUnit(string name, long hash)
            {
                Name = name;
                Hash = hash;
            }
        }
        /// <summary>
        /// Has no behaviour of its own: every field is public and starts null, false, zero or a
        /// fixed initial value until other code fills it in.
        /// </summary>
        public class TransferSession
        {
            public enum FileConnectionType { Excel, Text, Csv };
            /// <summary>
            /// There are seven BackgroundWorker slots, all null at construction. Keeping them on
            /// the session ties each background task to its own tab.
            /// </summary>
            public BackgroundWorker ConnectionTestWorker = null;
            public BackgroundWorker ConnectionWorker = null;
            public BackgroundWorker ConnectionFileTestWorker = null;
            public BackgroundWorker ConnectionFileWorker = null;
            public BackgroundWorker DataTransferDBWorker = null; //DataTransferWorker Db connection worker
            public BackgroundWorker DataTransferWorker = null;
            public BackgroundWorker ProgressBarUpdaterWorker = null;
            public DbTools thisDBTools = null;

            public Grid thisGrid3_0 = null;
            public CheckMarkButton thisCMB0 = null;
            public ErrorCrossButton thisCMB1 = null;
            public CheckMarkButton thisCMB2 = null;
            public ErrorCrossButton thisCMB3 = null;

            public System.Windows.Controls.Label lblTimeRemainingResult = null;
            public System.Windows.Controls.Label lblEncryptionStatusResult = null;

            public System.Windows.Controls.CheckBox thisCheck = null;

            public System.Windows.Controls.TextBox thisTextBox = null;
            public System.Windows.Controls.TextBox thisTextBoxResult = null;
            public System.Windows.Controls.TextBox thisTextBoxNotes = null;

            /// <summary>
            /// Both the input controls and plain string copies are kept. A BackgroundWorker's
            /// DoWork runs off the UI thread and cannot read WPF controls directly, so any such
            /// code needs the string copies.
            /// </summary>
            public bool UseWindowsAuthentication = false;
            public TextBox txtUsername = null;
            public string strUsername = "";
            public PasswordBox txtPassword = null;
            public string strPassword = "";
            public System.Windows.Controls.Label lblDataBaseCurrentAction = null;
            public System.Windows.Controls.Image imgEncryptionCurrentAction = null;
            public System.Windows.Controls.Image imgTimeCurrentAction = null;
            public bool IsExecuting = false;
            public bool IsPreparing = false;
            /// <summary>
            /// Starts as placeholder text and stays so until other code assigns an estimate.
            /// </summary>
            public string TimeRemaining = "Estimating..";
            public System.Windows.Forms.WebBrowser thisBrowser = null;
            public System.Windows.Controls.Grid thisGrid6_0 = null;

            //file Connection
            public System.Windows.Controls.Grid DragDropGrid = null;
            public TextBox txtFilePath = null;
            public System.Windows.Controls.Grid thisFileGrid = null;
            public System.Windows.Controls.Grid thisFileDetailsGrid = null;
            public Popup thisPopUp = null;
            public bool IsFileOpen = false;
            public System.Windows.Controls.Label lblFileCurrentAction = null;
            public System.Windows.Controls.Image imgFileCurrentAction = null;
            public string strFileName = "";
            public ErrorCrossButton thisCMB06 = null;
            public CheckMarkButton thisCMB07 = null;
            public ErrorCrossButton thisCMB08 = null;
            public CheckMarkButton thisCMB09 = null;
            public System.Windows.Controls.Label lblFileConnectionTestResult = null;
            public System.Windows.Controls.Label lblFileConnectionResult = null;
            public TextBox txtFileNameValue = null;
            public TextBlock thisTxtBlockFileName = null;
            public System.Windows.Controls.Label lblFileTypeValue = null;
            public System.Windows.Controls.TextBox txtTableColumnWidth = null;

            //database connection
            public System.Windows.Controls.Grid thisGrid8_0 = null;
            public System.Windows.Controls.Grid thisGrid1_2 = null;
            public System.Windows.Controls.ComboBox CmbDataBasesAvail = null;
            public int DBCount = 0;
            public System.Windows.Controls.CheckBox ChkUsePrefixAsColumnNames = null;
            public System.Windows.Controls.CheckBox ChkUseFileHeaderAsColumnNames = null;
            public ErrorCrossButton thisCMB10 = null;
            public CheckMarkButton thisCMB11 = null;
            public ErrorCrossButton thisCMB12 = null;
            public CheckMarkButton thisCMB13 = null;
            public System.Windows.Controls.Label lblDatabaseConnectionResult = null;
            public System.Windows.Controls.Label lblDataTransferResult = null; //DataTransfer
            public System.Windows.Controls.Label lblDataTransferCheck = null;
            public System.Windows.Controls.Image imgDataTransferAction = null;

            //database transfer
            public string DBName = null; //CmbDataBasesAvail
            public string DBPrevName = null;
            /// <summary>
            /// This is a nullable enum, so it stays null until Excel, Text or Csv is assigned.
            /// </summary>
            public System.Nullable<FileConnectionType> FileType = null; //excel, csv, txt
            /// <summary>
            /// OleDbConnection and TextFieldParser are both IDisposable and hold an open source
            /// while set, so whoever replaces these fields owns closing the previous value.
            /// </summary>
            public OleDbConnection FileConnectionExcel = null;
            public TextFieldParser FileConnectionCsv = null; //Microsoft.VisualBasic.Dll
            public TextFieldParser FileConnectionTxt = null;

            //file column schema
            public System.Windows.Controls.CheckBox thisHasFieldsEnclosedInQuotes = null;
            public TextBox txtDelimiter = null;
            public TextBox txtColumnPrefix = null;

            //database schema
            public TextBox txtSchemaTableName = null;

            //operation
            public System.Windows.Controls.Label lblDataEncryptionStatus = null;
            public System.Windows.Controls.CheckBox RecreateTableIfExists = null;
            /// <summary>
            /// The event is created unsignaled, so any WaitOne on it blocks until Set is called.
            /// There is one event per session, shared by whatever threads wait on it.
            /// </summary>
            public ManualResetEvent eventHandler = new ManualResetEvent(false);
            public int m_NoOfThreadsNotYetCompleted = 0;
            public System.Windows.Controls.ProgressBar thisProgBar = null;
            public int m_NoOfRecordsAdded = 0;
            public int m_NoTotalRecordsToBeAdded = 0;
            public int m_NoOfPreparedSteps = 0;
            public int m_NoTotalPreparingSteps = 54;
            public System.Windows.Controls.Grid thisGrid7_2 =null;
            public PlayButton thisPlayBtn = null;
            public TextBox txtMaxSimConnections = null;
            public StopButton thisStopBtn = null;
            public bool m_abort = false;

            public ErrorCrossButton thisCMB14 = null;
            public CheckMarkButton thisCMB15 = null;
            public System.Windows.Controls.TextBox txtQueryResult = null;
            public System.Windows.Controls.TextBox txtQueryNotes = null;
            public System.Windows.Controls.Grid thisGrid11_0 = null;
            public System.Windows.Controls.Label lblQueryStatusResult = null;
            public string SaveFilePath = "";
        };
    };
    public static class Extensions
    {
        /// <summary>
        /// This takes a start/end pair, unlike string.Substring, which takes a start and a length.
        /// Equal indexes return "" before any clamping. A negative end or a start past the end
        /// returns "". An end past the end is cut to str.Length. For example,
        /// "abcdef".SubstringE(2, 10) clamps the end to 6 and returns "cdef".
        /// </summary>
        public static string SubstringE(this string str, int startindex, int endindex) {
            if (startindex == endindex)
                return "";
            if (startindex < 0)
                startindex = 0;
            if (endindex < 0)
                return "";
            if (startindex > str.Length)
                return "";
            if (endindex > str.Length)
                endindex = str.Length;
        
            // After clamping, the length is end minus start. For "abcdef".SubstringE(-3, 2), start
            // becomes 0 and the length 2, which gives "ab".
            int length = endindex - startindex;
            return str.Substring(startindex, length);
        }
        /// <summary>
        /// A negative start becomes 0, and a start past the end returns "". A start equal to Length
        /// also yields "" through Substring. Example: "abc".SubstringE(-2) returns "abc".
        /// </summary>
        public static string SubstringE(this string str, int startindex) {
            if (startindex < 0)
                startindex = 0;
            if (startindex > str.Length)
                return "";
            return str.Substring(startindex);
        }
        /// <summary>
        /// Unlike SubstringE, this does not clamp: a range running past the end returns "" rather
        /// than a shortened string. Example: "abcdef".Substr(4, 5) finds 9 &gt; 6 and returns "",
        /// while Substr(4, 2) returns "ef".
        /// </summary>
        public static string Substr(this string str, int index, int length)
        {
            if (index > str.Length)
                return "";
            if (index + length > str.Length)
                return "";
        
            return str.Substring(index, length);
        }
        /// <summary>
        /// Returns "" for an index past the end, and Substring also returns "" when the index
        /// equals Length. Example: "abc".Substr(1) returns "bc".
        /// </summary>
        public static string Substr(this string str, int index)
        {
            if (index > str.Length)
                return "";

            return str.Substring(index);
        }
        /// <summary>
        /// The start position is clamped into the range 0 to Length before searching, so an
        /// out-of-range index searches from the nearest end. Example: "abc".IndexOfE("c", 10)
        /// clamps to 3 and returns -1, while IndexOfE("c", -5) searches from 0 and returns 2.
        /// </summary>
        public static int IndexOfE(this string str, string value, int index)
        {
            if (index < 0)
                index = 0;
            if (index > str.Length)
                index = str.Length;
            return str.IndexOf(value, index);
        }
    };
};
