/*
 * Previews the current session's source file in the FilePreview grid. The constructor shows a
 * placeholder table and starts a BackgroundWorker, whose DoWork handler reads the first rows of
 * the Excel sheet, text file or CSV file held by the main window's CurrentSession. Column names
 * come either from the file's first row, cleaned of spaces and line breaks with duplicates
 * numbered, or from a configured prefix plus a running number. Results and errors reach the grid
 * through its Dispatcher, since the read runs off the UI thread. The text and CSV parsers belong
 * to the session and are replaced after each read.
 */
namespace ElraRel
{
    using AutoUpdater;
    using Microsoft.VisualBasic.FileIO;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Odbc;
    using System.Data.OleDb;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using WpfAnimatedGif;

    public partial class FilePreviewWindow : Window
    {

        #region "Member Variables"
        private BackgroundWorker bgWorker;
        // Auto Update
        private AutoUpdater thisUpdater = null;
        /// <summary>
        /// Supplies the preview options and the CurrentSession whose file connections are read; the
        /// background read consumes and then replaces that session's text and CSV parsers, so the
        /// main window holds new parsers after a preview.
        /// </summary>
        public MainWindow thisMainWindow = null;
        #endregion

        #region "Properties"

        #endregion

        #region "Constructors"
        /// <summary>
        /// Builds the window, shows a loading placeholder and at once starts reading the file on a
        /// worker thread; the real preview appears later, when DoWork hands its table to the grid.
        /// </summary>
        public FilePreviewWindow(MainWindow thisMainWindow)
        {
            this.InitializeComponent();
            this.thisMainWindow = thisMainWindow;
            // The handler calls Owner.Activate, so the caller has to set Owner before this window
            // is closed.
            this.Closing += delegate(object sender, System.ComponentModel.CancelEventArgs args) {
                this.Owner.Activate();
            };
            // The label text is taken from the main window's option once, at construction, and is
            // not refreshed later.
            this.FileInfo.Content = "Schema.Table: " + this.thisMainWindow.GetOptionForSchemaTableName;
            // Build a temporary data table for a default message
            DataTable Data = new DataTable();
            // A table with one column and no rows makes the grid show only a header, so the column
            // name itself serves as the loading message until DoWork replaces the ItemsSource.
            Data.Columns.Add("Loading Information.....");
            this.FilePreview.ItemsSource = Data.DefaultView;

            // DoWork runs on a thread-pool thread, which is why every grid update in the handler
            // goes through the grid's Dispatcher; no completion handler is attached, so results
            // and errors reach the window only through those Invoke calls.
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(this.bgWorker_DoWork);
            bgWorker.RunWorkerAsync();
        }
        #endregion

        #region "Methods"

        #endregion

        #region "Event Handlers"
        /// <summary>
        /// Reads at most one header row plus 140 data rows from the current file and binds them to
        /// the grid. Any failure inside a branch is rethrown and lands in the outer catch, which
        /// shows it in place of the data. If neither the header option nor the prefix option is
        /// set, nothing is read and the loading placeholder stays.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs eArgs)
        {
            try
            {
                if (this.thisMainWindow.GetOptionForUseFileHeaderAsColumnNames)
                {
                    // Header mode for Excel: the first sheet row gives the column names and the
                    // following rows become data.
                    if (this.thisMainWindow.CurrentSession.FileType == MainWindow.TransferSession.FileConnectionType.Excel)
                    {
                        try
                        {
                            string worksheetName = "";

                            // GetOleDbSchemaTable needs the session's Excel connection to be open;
                            // its Tables rows list the sheets, and the first row returned decides
                            // which sheet is previewed.
                            DataTable dt = this.thisMainWindow.CurrentSession.FileConnectionExcel.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                            if ((dt == null) || (dt.Rows.Count < 1))
                            {
                                // A workbook with no tables in the schema stops here, and the
                                // outer catch shows this message.
                                throw new Exception("Error: Could not determine the name of the first sheet worksheet");
                            }

                            // Get the first sheet name, always
                            worksheetName = dt.Rows[0]["TABLE_NAME"].ToString();
                            DataSet data = null;
                            // The adapter gets only the connection string, so Fill opens and
                            // closes a connection of its own and leaves the session connection as
                            // it was.
                            OleDbDataAdapter adapter = new OleDbDataAdapter("Select * FROM [" + worksheetName + "]", this.thisMainWindow.CurrentSession.FileConnectionExcel.ConnectionString);

                            data = new DataSet();
                            // Fill loads the whole sheet into memory; the row cap below only
                            // limits what is copied into the preview table.
                            adapter.Fill(data);
                            // Disposing the adapter does not affect the DataSet, which keeps the
                            // loaded rows.
                            adapter.Dispose();
                            DataTable Data = new DataTable();

                            // colName remembers each cleaned header name with the suffix it
                            // received, so repeated names can be told apart; a DataTable refuses
                            // two columns with the same name.
                            List<MainWindow.ColumnName> colName = new List<MainWindow.ColumnName>();
                            // rowCount 1 is the header row, which only builds columns and is never
                            // added as data.
                            int rowCount = 1;
                            foreach (DataRow row in data.Tables[0].Rows)
                            {
                                // rowInfo holds the trimmed text of each cell, so Excel data
                                // values appear trimmed, unlike the text and CSV branches, which
                                // store fields as read.
                                string[] rowInfo = new string[row.ItemArray.Length];
                                // NewRow is also called for the header row, before any column
                                // exists; that row is discarded by the rowCount check below.
                                DataRow inputRow = Data.NewRow();
                                for (int itemArrayIndex = 0; itemArrayIndex < row.ItemArray.Length; itemArrayIndex++)
                                {
                                    rowInfo[itemArrayIndex] = row.ItemArray[itemArrayIndex].ToString().Trim();

                                    if (rowCount == 1)
                                    {
                                        // Cleaning trims the name and removes line breaks and
                                        // every space, so "Order Date" and "OrderDate" end up as
                                        // the same name and count as duplicates.
                                        List<MainWindow.ColumnName> colNameMatch = colName.FindAll(col => col.NameCol == row.ItemArray[itemArrayIndex].ToString().Trim().Replace(Environment.NewLine, "").Replace(" ", ""));


                                        // The first copy of a name keeps it plain with suffix 0;
                                        // each later copy takes the highest suffix so far plus
                                        // one. Example: headers Id, Id, Id become Id, Id1 and Id2,
                                        // because the second finds suffix 0 and the third finds 0
                                        // and 1.
                                        if (colNameMatch.Count > 0)
                                        {
                                            int maxIdxValue = colNameMatch.Max(x => x.IdxCol);
                                            maxIdxValue = maxIdxValue + 1;
                                            colName.Add(new MainWindow.ColumnName(row.ItemArray[itemArrayIndex].ToString().Trim().Replace(Environment.NewLine, "").Replace(" ", ""), maxIdxValue));

                                            Data.Columns.Add(row.ItemArray[itemArrayIndex].ToString().Trim().Replace(Environment.NewLine, "").Replace(" ", "") + maxIdxValue);
                                        }
                                        else
                                        {
                                            colName.Add(new MainWindow.ColumnName(row.ItemArray[itemArrayIndex].ToString().Trim().Replace(Environment.NewLine, "").Replace(" ", ""), 0));
                                            Data.Columns.Add(row.ItemArray[itemArrayIndex].ToString().Trim().Replace(Environment.NewLine, "").Replace(" ", ""));
                                        }
                                    }
                                    else
                                    {
                                        // Data cells go in by position; this fits because every
                                        // row of the filled sheet has the same cell count as the
                                        // header row, since all rows share one column set.
                                        inputRow[itemArrayIndex] = rowInfo[itemArrayIndex];
                                    }
                                }

                                if (rowCount > 1)
                                {
                                    Data.Rows.Add(inputRow);
                                }
                                // The check comes after the row is added, so the row with rowCount
                                // 141 is still shown: 140 data rows in all after the header.
                                if (rowCount > 140)
                                {
                                    break;
                                }
                                rowCount++;
                            }
                            // Invoke blocks the worker until the UI thread has swapped the grid's
                            // ItemsSource to the finished table.
                            this.FilePreview.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                                this.FilePreview.ItemsSource = Data.DefaultView;
                            }));
                        }
                        catch (Exception e)
                        {
                            // Hand the failure on so that the window shows it
                            throw;
                        }
                    }
                    // Text header mode; the CSV branch below repeats the same steps on the
                    // session's CSV parser.
                    if (this.thisMainWindow.CurrentSession.FileType == MainWindow.TransferSession.FileConnectionType.Text)
                    {
                        try
                        {
                            // The using block disposes the session's parser when done; since a
                            // parser only reads forward, the session is given a new parser over
                            // strFileName at the end so later reads start from the top of the
                            // file.
                            using (TextFieldParser parser = this.thisMainWindow.CurrentSession.FileConnectionTxt)
                            {
                                parser.TextFieldType = FieldType.Delimited;
                                // Delimiter and quote handling come from the main window's options
                                // and have to be set before the first ReadFields call.
                                parser.SetDelimiters(new string[] { this.thisMainWindow.GetOptionForDelimiter });
                                DataTable Data = new DataTable();
                                parser.HasFieldsEnclosedInQuotes = this.thisMainWindow.GetOptionForHasFieldsEnclosedInQuotes;

                                List<MainWindow.ColumnName> colName = new List<MainWindow.ColumnName>();
                                int rowCount = 1;
                                // An empty file ends the loop at once and binds a table with no
                                // columns, which replaces the loading message with an empty grid;
                                // a line that ReadFields cannot parse throws
                                // MalformedLineException, which reaches the catch below.
                                while (!parser.EndOfData)
                                {
                                    // Processing row
                                    string[] rowFields = parser.ReadFields();
                                    DataRow inputRow = Data.NewRow();
                                    // arrayIndex counts only cells written in a data row; it stays
                                    // at 0 on the header row.
                                    int arrayIndex = 0;
                                        // Fields beyond the header row are skipped, as the transfer
                                        // skips them.
                                        foreach (string field in rowFields)
                                        {
                                        if (rowCount == 1)
                                        {
                                            // Header cleaning and duplicate numbering work as in
                                            // the Excel branch, so fields a, a become columns a
                                            // and a1.
                                            List<MainWindow.ColumnName> colNameMatch = colName.FindAll(col => col.NameCol == field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""));


                                            if (colNameMatch.Count > 0)
                                            {
                                                int maxIdxValue = colNameMatch.Max(x => x.IdxCol);
                                                maxIdxValue = maxIdxValue + 1;
                                                colName.Add(new MainWindow.ColumnName(field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""), maxIdxValue));

                                                Data.Columns.Add(field.Trim().Replace(Environment.NewLine, "").Replace(" ", "") + maxIdxValue);
                                            }
                                            else
                                            {
                                                colName.Add(new MainWindow.ColumnName(field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""), 0));
                                                Data.Columns.Add(field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""));
                                            }
                                        }
                                        else if (arrayIndex < Data.Columns.Count)
                                        {
                                            // Fields are stored as read, without trimming; a row
                                            // with fewer fields than the header leaves its
                                            // remaining cells empty.
                                            inputRow[arrayIndex] = field;
                                                arrayIndex++;
                                        }
                                    }

                                    if (rowCount > 1)
                                    {
                                        Data.Rows.Add(inputRow);
                                        }
                                    // Same cap as the Excel branch: rows with rowCount 2 to 141
                                    // are shown, 140 in all.
                                    if (rowCount > 140)
                                    {
                                        break;
                                    }
                                    rowCount++;
                                }
                                this.FilePreview.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                                    this.FilePreview.ItemsSource = Data.DefaultView;
                                }));
                                // Only the session's reference changes here; the using block still
                                // disposes the old parser it captured on entry, so the new one
                                // stays usable.
                                this.thisMainWindow.CurrentSession.FileConnectionTxt = new TextFieldParser(this.thisMainWindow.CurrentSession.strFileName);
                                }
                        }
                        catch (Exception e)
                        {
                            // Reset the text field parser to start from the beginning
                            try
                            {
                                // After a failed read the old parser may be partly consumed or
                                // disposed, so a new one is opened; if even that fails, the
                                // session parser is left null before the original error is passed
                                // on.
                                this.thisMainWindow.CurrentSession.FileConnectionTxt = new TextFieldParser(this.thisMainWindow.CurrentSession.strFileName);
                            }
                            catch (Exception e2)
                            { this.thisMainWindow.CurrentSession.FileConnectionTxt = null; }
                            // Hand the failure on so that the window shows it
                            throw;
                        }
                    }
                    // CSV header mode: identical steps to the text branch, working on
                    // FileConnectionCsv instead.
                    if (this.thisMainWindow.CurrentSession.FileType == MainWindow.TransferSession.FileConnectionType.Csv)
                    {
                        try
                        {
                            // Disposed at the end of the block like the text parser, and replaced
                            // below for the same reason.
                            using (TextFieldParser parser = this.thisMainWindow.CurrentSession.FileConnectionCsv)
                            {
                                parser.TextFieldType = FieldType.Delimited;
                                parser.SetDelimiters(new string[] { this.thisMainWindow.GetOptionForDelimiter });
                                DataTable Data = new DataTable();
                                parser.HasFieldsEnclosedInQuotes = this.thisMainWindow.GetOptionForHasFieldsEnclosedInQuotes;

                                List<MainWindow.ColumnName> colName = new List<MainWindow.ColumnName>();
                                int rowCount = 1;
                                while (!parser.EndOfData)
                                {
                                    // Processing row
                                    string[] rowFields = parser.ReadFields();
                                    DataRow inputRow = Data.NewRow();
                                    int arrayIndex = 0;
                                        foreach (string field in rowFields)
                                        {
                                        if (rowCount == 1)
                                        {
                                            List<MainWindow.ColumnName> colNameMatch = colName.FindAll(col => col.NameCol == field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""));


                                            if (colNameMatch.Count > 0)
                                            {
                                                int maxIdxValue = colNameMatch.Max(x => x.IdxCol);
                                                maxIdxValue = maxIdxValue + 1;
                                                colName.Add(new MainWindow.ColumnName(field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""), maxIdxValue));

                                                Data.Columns.Add(field.Trim().Replace(Environment.NewLine, "").Replace(" ", "") + maxIdxValue);
                                            }
                                            else
                                            {
                                                colName.Add(new MainWindow.ColumnName(field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""), 0));
                                                Data.Columns.Add(field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""));
                                            }
                                        }
                                        else if (arrayIndex < Data.Columns.Count)
                                        {
                                            inputRow[arrayIndex] = field;
                                                arrayIndex++;
                                        }
                                    }

                                    // Only rows after the header are added, and unlike Excel the
                                    // values keep their surrounding spaces.
                                    if (rowCount > 1)
                                    {
                                        Data.Rows.Add(inputRow);
                                        }
                                    if (rowCount > 140)
                                    {
                                        break;
                                    }
                                    rowCount++;
                                }
                                this.FilePreview.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                                    this.FilePreview.ItemsSource = Data.DefaultView;
                                }));
                                // Leaves the session with a fresh CSV parser positioned at the
                                // start of the file.
                                this.thisMainWindow.CurrentSession.FileConnectionCsv = new TextFieldParser(this.thisMainWindow.CurrentSession.strFileName);
                                }
                        }
                        catch (Exception e)
                        {
                            // Reset the text field parser to start from the beginning
                            try
                            {
                                // Same recovery as the text branch: a new parser, or null if that
                                // cannot be created, then the error goes on.
                                this.thisMainWindow.CurrentSession.FileConnectionCsv = new TextFieldParser(this.thisMainWindow.CurrentSession.strFileName);
                            }
                            catch (Exception e2)
                            { this.thisMainWindow.CurrentSession.FileConnectionCsv = null; }
                            // Hand the failure on so that the window shows it
                            throw;
                        }
                    }
                }
                // In prefix mode the first row defines how many columns there are and is shown as
                // data too.
                if (this.thisMainWindow.GetOptionForUsePrefixAsColumnNames)
                {
                    // The prefix is read once; each generated name is the prefix plus a 1-based
                    // number, so prefix Col with three cells gives Col1, Col2 and Col3.
                    string fileColumnsPrefix = this.thisMainWindow.GetOptionForColumnPrefix;
                    // Prefix mode for Excel: the first sheet and its whole content are loaded the
                    // same way as in header mode.
                    if (this.thisMainWindow.CurrentSession.FileType == MainWindow.TransferSession.FileConnectionType.Excel)
                    {
                        try
                        {
                            string worksheetName = "";

                            DataTable dt = this.thisMainWindow.CurrentSession.FileConnectionExcel.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                            if ((dt == null) || (dt.Rows.Count < 1))
                            {
                                throw new Exception("Error: Could not determine the name of the first sheet worksheet");
                            }

                            // Get the first sheet name, always
                            worksheetName = dt.Rows[0]["TABLE_NAME"].ToString();
                            DataSet data = null;
                            OleDbDataAdapter adapter = new OleDbDataAdapter("Select * FROM [" + worksheetName + "]", this.thisMainWindow.CurrentSession.FileConnectionExcel.ConnectionString);

                            data = new DataSet();
                            adapter.Fill(data);
                            adapter.Dispose();
                            DataTable Data = new DataTable();

                            int rowCount = 1;
                            foreach (DataRow row in data.Tables[0].Rows)
                            {
                                DataRow inputRow = Data.NewRow();
                                for (int itemArrayIndex = 0; itemArrayIndex < row.ItemArray.Length; itemArrayIndex++)
                                {
                                    // Columns are created while walking the first row, each just
                                    // before its own cell is written, so the first row fits; later
                                    // rows have the same cell count because the filled table gives
                                    // every row one column set.
                                    if (rowCount == 1)
                                    {
                                            Data.Columns.Add(fileColumnsPrefix + (itemArrayIndex + 1).ToString());
                                    }
                                    // Values are copied untrimmed here, unlike Excel header mode.
                                    inputRow[itemArrayIndex] = row.ItemArray[itemArrayIndex].ToString();
                                }

                                Data.Rows.Add(inputRow);
                                    // The first row is data too, so with the break after rowCount
                                    // 141 the preview holds 141 rows.
                                    if (rowCount > 140)
                                    {
                                        break;
                                    }
                                rowCount++;
                            }
                            this.FilePreview.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                                this.FilePreview.ItemsSource = Data.DefaultView;
                            }));
                        }
                        catch (Exception e)
                        {
                            // Hand the failure on so that the window shows it
                            throw;
                        }
                    }
                    // Prefix mode for text files; the CSV branch below repeats it on the CSV
                    // parser.
                    if (this.thisMainWindow.CurrentSession.FileType == MainWindow.TransferSession.FileConnectionType.Text)
                    {
                        try
                        {
                            using (TextFieldParser parser = this.thisMainWindow.CurrentSession.FileConnectionTxt)
                            {
                                parser.TextFieldType = FieldType.Delimited;
                                parser.SetDelimiters(new string[] { this.thisMainWindow.GetOptionForDelimiter });
                                DataTable Data = new DataTable();
                                parser.HasFieldsEnclosedInQuotes = this.thisMainWindow.GetOptionForHasFieldsEnclosedInQuotes;

                                int rowCount = 1;
                                while (!parser.EndOfData)
                                {
                                    // Processing row
                                    string[] rowFields = parser.ReadFields();
                                    // headerNumber numbers the header columns from 1; dataIndex
                                    // indexes data cells from 0.
                                    int headerNumber = 1;
                                        DataRow inputRow = Data.NewRow();
                                    int dataIndex = 0;
                                    foreach (string field in rowFields)
                                    {
                                        if (rowCount == 1)
                                        {
                                            // The column is added before the bound check below, so
                                            // on the first row every field gets a column and is
                                            // stored as well.
                                            Data.Columns.Add(fileColumnsPrefix + headerNumber.ToString());
                                            headerNumber++;
                                        }
                                        // Later rows longer than the first lose their extra
                                        // fields; shorter ones leave trailing cells empty.
                                        if (dataIndex < Data.Columns.Count)
                                        {
                                                inputRow[dataIndex] = field;
                                                dataIndex++;
                                            }
                                    }

                                    // Every row, the first included, is added as data, up to 141
                                    // rows.
                                    Data.Rows.Add(inputRow);
                                    if (rowCount > 140)
                                    {
                                        break;
                                    }
                                    rowCount++;
                                }
                                this.FilePreview.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                                    this.FilePreview.ItemsSource = Data.DefaultView;
                                }));
                                // Replaces the session's consumed parser with one that starts from
                                // the top of the file; the using block disposes the old one.
                                this.thisMainWindow.CurrentSession.FileConnectionTxt = new TextFieldParser(this.thisMainWindow.CurrentSession.strFileName);
                            }
                        }
                        catch (Exception e)
                        {
                            // Reset the text field parser to start from the beginning
                            try
                            {
                                // Recovery after a failed read: a new parser, or null if the file
                                // cannot be reopened, before the error is rethrown.
                                this.thisMainWindow.CurrentSession.FileConnectionTxt = new TextFieldParser(this.thisMainWindow.CurrentSession.strFileName);
                            }
                            catch (Exception e2)
                            { this.thisMainWindow.CurrentSession.FileConnectionTxt = null; }
                            // Hand the failure on so that the window shows it
                            throw;
                        }
                    }
                    // Prefix mode for CSV files: identical steps to the text branch, working on
                    // FileConnectionCsv.
                    if (this.thisMainWindow.CurrentSession.FileType == MainWindow.TransferSession.FileConnectionType.Csv)
                    {
                        try
                        {
                            using (TextFieldParser parser = this.thisMainWindow.CurrentSession.FileConnectionCsv)
                            {
                                parser.TextFieldType = FieldType.Delimited;
                                parser.SetDelimiters(new string[] { this.thisMainWindow.GetOptionForDelimiter });
                                DataTable Data = new DataTable();
                                parser.HasFieldsEnclosedInQuotes = this.thisMainWindow.GetOptionForHasFieldsEnclosedInQuotes;

                                int rowCount = 1;
                                while (!parser.EndOfData)
                                {
                                    // Processing row
                                    string[] rowFields = parser.ReadFields();
                                    // Reset on every row but only used on the first, where it
                                    // numbers the generated columns from 1.
                                    int headerNumber = 1;
                                        DataRow inputRow = Data.NewRow();
                                    int dataIndex = 0;
                                    foreach (string field in rowFields)
                                    {
                                        if (rowCount == 1)
                                        {
                                            Data.Columns.Add(fileColumnsPrefix + headerNumber.ToString());
                                            headerNumber++;
                                        }
                                        // Bounded by the column count taken from the first row, so
                                        // longer later rows are cut to that width.
                                        if (dataIndex < Data.Columns.Count)
                                        {
                                                inputRow[dataIndex] = field;
                                                dataIndex++;
                                            }
                                    }

                                    Data.Rows.Add(inputRow);
                                    if (rowCount > 140)
                                    {
                                        break;
                                    }
                                    rowCount++;
                                }
                                this.FilePreview.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                                    this.FilePreview.ItemsSource = Data.DefaultView;
                                }));
                                // Leaves the session with a fresh CSV parser positioned at the
                                // start of the file.
                                this.thisMainWindow.CurrentSession.FileConnectionCsv = new TextFieldParser(this.thisMainWindow.CurrentSession.strFileName);
                            }
                        }
                        catch (Exception e)
                        {
                            // Reset the text field parser to start from the beginning
                            try
                            {
                                // Same recovery as the other parser branches: a new parser, or
                                // null, then the original error goes on.
                                this.thisMainWindow.CurrentSession.FileConnectionCsv = new TextFieldParser(this.thisMainWindow.CurrentSession.strFileName);
                            }
                            catch (Exception e2)
                            { this.thisMainWindow.CurrentSession.FileConnectionCsv = null; }
                            // Hand the failure on so that the window shows it
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Replace the loading message with the reason the file could not be shown
                this.FilePreview.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                    // The failure message becomes the grid's only column header, the same trick
                    // the loading placeholder uses, and replaces whatever preview was shown.
                    DataTable Data = new DataTable();
                    Data.Columns.Add("Error: " + ex.Message);
                    this.FilePreview.ItemsSource = Data.DefaultView;
                }));
            }
        }

        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Closing raises the Closing handler set in the constructor, which gives focus back to the
        /// owner window.
        /// </summary>
        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion


    }
}
