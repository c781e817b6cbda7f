using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using DataTransfer;
using Encrypter;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.FileIO;
using System.Data;
using System.Diagnostics;
using System.Windows.Interop;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Data.OleDb;
using System.Windows.Forms;
using System.IO;
using System.Windows.Media.TextFormatting;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.VisualStyles;
using AutoUpdaterDotNET;
using System.Xml;

namespace ElraRel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public void LogToDatabase(DbTools objDb, string sInsertStr, string[] values)
        {
            string action = "";
            try
            {
                action = string.Format(sInsertStr, values);
                objDb.ExecuteSQL(action, 4000, null);
            }
            catch(Exception)
            {

            }
        }

        public Tuple<string[], List<string[]>> DataTransferWorker_GetFileData()
        {
            //The fist define our header row which we will return in just a second
            string[] FieldsUsedForHeaders = null;

            //The second is to define our data row container
            //which is what we will populate from one of the various flat file
            //form factors.
            List<string[]> DataRow = new List<string[]>();

            //This will check to see if we want to use the first line of the data source
            //as our mappings
            if (GetOptionForUseFileHeaderAsColumnNamesFromExecutingSession)
            {
                //Execution for Excel files!

                //Check our option if we want to use the first line as the data source
                if (ExecutingSession.FileType == TransferSession.FileConnectionType.Excel)
                {
                    

                    try
                    {
                        //define our table name from the schema of the worksheet inside
                        //of the Excel WorkBook
                        //Considering that otherwise we would be using an Excel
                        //launch reader
                        string firstWorkSheetName = "";

                        //define our datatable for our schema
                        DataTable schema = ExecutingSession.FileConnectionExcel.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                        //check our pre-conditions that it is not null, and it is has more than one row.
                        if (schema == null || schema.Rows.Count < 1)
                            throw new Exception("Error: Could not determine the name of the first sheet worksheet");

                        //Connect to our Excel Database Table
                        firstWorkSheetName = schema.Rows[0]["TABLE_NAME"].ToString();




                        //define our data table
                        DataSet ds = null;

                        //we have established the first worksheet name so we will process with our read
                        using (OleDbDataAdapter da = new OleDbDataAdapter("Select * FROM [" + firstWorkSheetName + "]", ExecutingSession.FileConnectionExcel.ConnectionString))
                        {
                            //load our data into our dataset
                            ds = new DataSet();
                            da.Fill(ds);

                        }


                        List<ColumnName> ColList = new List<ColumnName>();

                        //define our initial starting counter
                        int iRowCount = 0;

                        //Read each row of data and strip out the verbage from the column headers.
                        //Leverage our columns for indexing)
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            //We are going to determine for each column
                            //in the row what data should be added

                            //First check if we have defined just our header columns.
                            //If they are undefined we will define them
                            string[] thisRow = null;
                            if (iRowCount == 0)
                            {
                                //Define just our headers
                                FieldsUsedForHeaders = new string[row.ItemArray.Length];
                            }
                            else
                            {
                                thisRow = new string[FieldsUsedForHeaders.Length];
                            }
                            //Since we have developed our headers we can
                            //now assign the data we need to our array
                            //By design the only way this can fail
                            //is if our first row has moved forwards/backwards
                            //on the excel sheet and is no longer our data "Header" row.
                            //Regardless this impacts the visual aspect including
                            //real-time data
                            for (int i = 0; i < FieldsUsedForHeaders.Length; i++)
                            {
                                //Check to see which column header we are building out
                                if (iRowCount == 0)
                                {
                                    List<ColumnName> FindDuplicate = ColList.FindAll(col => col.NameCol == row.ItemArray[i].ToString().Trim().Replace(Environment.NewLine, "").Replace(" ", ""));
                                    if (FindDuplicate.Count > 0)
                                    {
                                        int FindMax = FindDuplicate.Max(x => x.IdxCol);
                                        FindMax++;

                                        ColList.Add(new ColumnName(row.ItemArray[i].ToString().Trim().Replace(Environment.NewLine, "").Replace(" ", ""), FindMax));

                                        FieldsUsedForHeaders[i] = row.ItemArray[i].ToString().Trim().Replace(Environment.NewLine, "").Replace(" ", "") + FindMax.ToString();
                                    }
                                    else
                                    {
                                        ColList.Add(new ColumnName(row.ItemArray[i].ToString().Trim().Replace(Environment.NewLine, "").Replace(" ", ""), 0));

                                        FieldsUsedForHeaders[i] = row.ItemArray[i].ToString().Trim().Replace(Environment.NewLine, "").Replace(" ", "");
                                    }
                                }

                                //otherwise proceed to define our data
                                //All we are doing here is loading
                                //the data for each row into the DataRow
                                else
                                {
                                    thisRow[i] = FormatSQLString(row.ItemArray[i].ToString());
                                }
                            }

                            //This key ensures our header data is not stored into our data row next to the data.
                            //This bit of code is what makes sure our first data row is not our header.
                            if (iRowCount > 0)
                                DataRow.Add(thisRow);

                            iRowCount += 1;
                        }
                    }
                    catch (Exception)
                    {
                        //Hand the failure to the caller rather than return partial data
                        throw;
                    }

                }

                //Execute for a text file
                if (ExecutingSession.FileType == TransferSession.FileConnectionType.Text)
                {
                    //define our file parser to read the file.
                    try
                    {
                        using (TextFieldParser parser = ExecutingSession.FileConnectionTxt)
                        {
                            parser.TextFieldType = FieldType.Delimited;
                            parser.SetDelimiters(new string[] { GetOptionForDelimiterFromExecutingSession });


                            //We are going to parse with headers as they are the column names


                            parser.HasFieldsEnclosedInQuotes = GetOptionForHasFieldsEnclosedInQuotesFromExecutingSession;


                            //define our initial starting counter
                            int iRowCount = 0;

                            List<ColumnName> ColList = new List<ColumnName>();

                            //Parse the data
                            while (!parser.EndOfData)
                            {
                                //Processing row
                                string[] fields = parser.ReadFields();

                                //Check if we are loading headers or row data
                                //Here the logic that is used is whether or not
                                //we have defined a header row. We do that
                                //by evaluating our "iRowCount" where
                                //if this is our first processed row.
                                string[] thisRow = null;
                                if (iRowCount == 0)
                                {
                                    //Define just our header row
                                    FieldsUsedForHeaders = new string[fields.Length];
                                }
                                else
                                {
                                    thisRow = new string[FieldsUsedForHeaders.Length];
                                }
                                int iFieldCount = 0;
                                foreach (string field in fields)
                                {
                                    //Check if we are defining our headers
                                    //as they are the first row in the parsed data
                                    //or if we need to process row data
                                    if (iRowCount == 0)
                                    {
                                        List<ColumnName> FindDuplicate = ColList.FindAll(col => col.NameCol == field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""));
                                        if (FindDuplicate.Count > 0)
                                        {
                                            int FindMax = FindDuplicate.Max(x => x.IdxCol);
                                            FindMax++;

                                            ColList.Add(new ColumnName(field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""), FindMax));

                                            FieldsUsedForHeaders[iFieldCount] = field.Trim().Replace(Environment.NewLine, "").Replace(" ", "") + FindMax.ToString();
                                            iFieldCount++;
                                        }
                                        else
                                        {
                                            ColList.Add(new ColumnName(field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""), 0));

                                            FieldsUsedForHeaders[iFieldCount] = field.Trim().Replace(Environment.NewLine, "").Replace(" ", "");
                                            iFieldCount++;
                                        }
                                    }
                                    else
                                    {
                                        //Leverage our columns for indexing
                                        //Fields beyond the header row are skipped if the file
                                        //we are ingesting is poorly constructed
                                        if (iFieldCount < FieldsUsedForHeaders.Length)
                                        {
                                            //Escape our data for SQL.
                                            thisRow[iFieldCount] = FormatSQLString(field);
                                            iFieldCount++;
                                        }
                                    }
                                }

                                //This key ensures our header data is not stored into 
                                //our data row next to the data.
                                if (iRowCount > 0)
                                {
                                    DataRow.Add(thisRow);
                                }

                                iRowCount += 1;
                            }


                            ExecutingSession.FileConnectionTxt = new TextFieldParser(ExecutingSession.strFileName);
                        }
                    }
                    catch (Exception)
                    {
                        try
                        {
                            ExecutingSession.FileConnectionTxt = new TextFieldParser(ExecutingSession.strFileName);
                        }
                        catch (Exception)
                        {
                            ExecutingSession.FileConnectionTxt = null;
                        }
                        //Hand the failure to the caller rather than return partial data
                        throw;
                    }
                }


                //Execute for a CSV file
                if (ExecutingSession.FileType == TransferSession.FileConnectionType.Csv)
                {
                    //define our file parser to read the file.
                    try
                    {
                        using (TextFieldParser parser = ExecutingSession.FileConnectionCsv)
                        {
                            parser.TextFieldType = FieldType.Delimited;
                            parser.SetDelimiters(new string[] { GetOptionForDelimiterFromExecutingSession });


                            //We are going to parse with headers as they are the column names


                            parser.HasFieldsEnclosedInQuotes = GetOptionForHasFieldsEnclosedInQuotesFromExecutingSession;


                            //define our initial starting counter
                            int iRowCount = 0;

                            List<ColumnName> ColList = new List<ColumnName>();

                            //Parse the data
                            while (!parser.EndOfData)
                            {
                                //Processing row
                                string[] fields = parser.ReadFields();

                                //Check if we are loading headers or row data
                                //Here the logic that is used is whether or not
                                //we have defined a header row. We do that
                                //by evaluating our "iRowCount" where
                                //if this is our first processed row.
                                string[] thisRow = null;
                                if (iRowCount == 0)
                                {
                                    //Define just our header row
                                    FieldsUsedForHeaders = new string[fields.Length];
                                }
                                else
                                {
                                    thisRow = new string[FieldsUsedForHeaders.Length];
                                }
                                int iFieldCount = 0;
                                foreach (string field in fields)
                                {
                                    //Check if we are defining our headers
                                    //as they are the first row in the parsed data
                                    //or if we need to process row data
                                    if (iRowCount == 0)
                                    {
                                        List<ColumnName> FindDuplicate = ColList.FindAll(col => col.NameCol == field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""));
                                        if (FindDuplicate.Count > 0)
                                        {
                                            int FindMax = FindDuplicate.Max(x => x.IdxCol);
                                            FindMax++;

                                            ColList.Add(new ColumnName(field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""), FindMax));

                                            FieldsUsedForHeaders[iFieldCount] = field.Trim().Replace(Environment.NewLine, "").Replace(" ", "") + FindMax.ToString();
                                            iFieldCount++;
                                        }
                                        else
                                        {
                                            ColList.Add(new ColumnName(field.Trim().Replace(Environment.NewLine, "").Replace(" ", ""), 0));

                                            FieldsUsedForHeaders[iFieldCount] = field.Trim().Replace(Environment.NewLine, "").Replace(" ", "");
                                            iFieldCount++;
                                        }
                                    }
                                    else
                                    {
                                        //Leverage our columns for indexing
                                        //Fields beyond the header row are skipped if the file
                                        //we are ingesting is poorly constructed
                                        if (iFieldCount < FieldsUsedForHeaders.Length)
                                        {
                                            //Escape our data for SQL.
                                            thisRow[iFieldCount] = FormatSQLString(field);
                                            iFieldCount++;
                                        }
                                    }
                                }

                                //This key ensures our header data is not stored into 
                                //our data row next to the data.
                                if (iRowCount > 0)
                                {
                                    DataRow.Add(thisRow);
                                }

                                iRowCount += 1;
                            }

                            ExecutingSession.FileConnectionCsv = new TextFieldParser(ExecutingSession.strFileName);
                        }
                    }
                    catch (Exception)
                    {
                        try
                        {
                            ExecutingSession.FileConnectionCsv = new TextFieldParser(ExecutingSession.strFileName);
                        }
                        catch (Exception)
                        {
                            ExecutingSession.FileConnectionCsv = null;
                        }
                        //Hand the failure to the caller rather than return partial data
                        throw;
                    }
                }

            }

            if (GetOptionForUsePrefixAsColumnNamesFromExecutingSession)
            {
                //The prefix pass replaces what a header pass read, as it does in the preview
                DataRow.Clear();
                //Execution for Excel files!
                string thisPrefix = GetOptionForColumnPrefixFromExecutingSession;
                //Check our option if we want to use the first line as the data source
                if (ExecutingSession.FileType == TransferSession.FileConnectionType.Excel)
                {
                   
                    try
                    {
                        //define our table name from the schema of the worksheet inside
                        //of the Excel WorkBook
                        //Considering that otherwise we would be using an Excel
                        //launch reader
                        string firstWorkSheetName = "";

                        //define our datatable for our schema
                        DataTable schema = ExecutingSession.FileConnectionExcel.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                        //check our pre-conditions that it is not null, and it is has more than one row.
                        if (schema == null || schema.Rows.Count < 1)
                            throw new Exception("Error: Could not determine the name of the first sheet worksheet");

                        //Connect to our Excel Database Table
                        firstWorkSheetName = schema.Rows[0]["TABLE_NAME"].ToString();




                        //define our data table
                        DataSet ds = null;

                        //we have established the first worksheet name so we will process with our read
                        using (OleDbDataAdapter da = new OleDbDataAdapter("Select * FROM [" + firstWorkSheetName + "]", ExecutingSession.FileConnectionExcel.ConnectionString))
                        {
                            //load our data into our dataset
                            ds = new DataSet();
                            da.Fill(ds);

                        }

                        

                        //define our initial starting counter
                        int iRowCount = 0;

                        //Read each row of data and strip out the verbage from the column headers.
                        //Leverage our columns for indexing)
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            //We are going to determine for each column
                            //in the row what data should be added

                            //First check if we have defined just our header columns.
                            //If they are undefined we will define them
                            string[] thisRow = null;
                            if (iRowCount == 0)
                            {
                                //Define just our headers
                                FieldsUsedForHeaders = new string[row.ItemArray.Length];
                            }
                            //In prefix mode every row, the first included, is data
                            thisRow = new string[FieldsUsedForHeaders.Length];
                            //Since we have developed our headers we can
                            //now assign the data we need to our array
                            //By design the only way this can fail
                            //is if our first row has moved forwards/backwards
                            //on the excel sheet and is no longer our data "Header" row.
                            //Regardless this impacts the visual aspect including
                            //real-time data
                            for (int i = 0; i < FieldsUsedForHeaders.Length; i++)
                            {
                                //Check to see which column header we are building out
                                if (iRowCount == 0)
                                {
                                    
                                    FieldsUsedForHeaders[i] = thisPrefix + (i+1).ToString();
                                }

                                //then define our data
                                //All we are doing here is loading
                                //the data for each row into the DataRow
                                thisRow[i] = FormatSQLString(row.ItemArray[i].ToString());
                            }

                            //In prefix mode the first row is data as well, so every row is stored.
                            DataRow.Add(thisRow);

                            iRowCount += 1;
                        }
                    }
                    catch (Exception)
                    {
                        //Hand the failure to the caller rather than return partial data
                        throw;
                    }

                }

                //Execute for a text file
                if (ExecutingSession.FileType == TransferSession.FileConnectionType.Text)
                {
                    //define our file parser to read the file.
                    try
                    {
                        using (TextFieldParser parser = ExecutingSession.FileConnectionTxt)
                        {
                            parser.TextFieldType = FieldType.Delimited;
                            parser.SetDelimiters(new string[] { GetOptionForDelimiterFromExecutingSession });



                            parser.HasFieldsEnclosedInQuotes = GetOptionForHasFieldsEnclosedInQuotesFromExecutingSession;


                            //define our initial starting counter
                            int iRowCount = 0;

                            //Parse the data
                            while (!parser.EndOfData)
                            {
                                //Processing row
                                string[] fields = parser.ReadFields();

                                //Check if we are loading headers or row data
                                //Here the logic that is used is whether or not
                                //we have defined a header row. We do that
                                //by evaluating our "iRowCount" where
                                //if this is our first processed row.
                                string[] thisRow = null;
                                if (iRowCount == 0)
                                {
                                    //Define just our header row
                                    FieldsUsedForHeaders = new string[fields.Length];
                                }
                                //In prefix mode every row, the first included, is data
                                thisRow = new string[FieldsUsedForHeaders.Length];
                                int iFieldCount = 0;
                                int iFieldCountHeader = 1;
                                foreach (string field in fields)
                                {
                                    //Check if we are defining our headers
                                    //as they are the first row in the parsed data
                                    //or if we need to process row data
                                    if (iRowCount == 0)
                                    {

                                        FieldsUsedForHeaders[iFieldCount] = thisPrefix + iFieldCountHeader.ToString();
                                        thisRow[iFieldCount] = FormatSQLString(field);
                                        iFieldCount++;
                                        iFieldCountHeader++;
                                    }
                                    else
                                    {
                                        //Leverage our columns for indexing
                                        //Fields beyond the header row are skipped if the file
                                        //we are ingesting is poorly constructed
                                        if (iFieldCount < FieldsUsedForHeaders.Length)
                                        {
                                            //Escape our data for SQL.
                                            thisRow[iFieldCount] = FormatSQLString(field);
                                            iFieldCount++;
                                        }


                                    }
                                }

                                //In prefix mode the first row is data as well, so every row is stored.
                                DataRow.Add(thisRow);

                                iRowCount += 1;
                            }


                            ExecutingSession.FileConnectionTxt = new TextFieldParser(ExecutingSession.strFileName);
                        }
                    }
                    catch (Exception)
                    {
                        try
                        {
                            ExecutingSession.FileConnectionTxt = new TextFieldParser(ExecutingSession.strFileName);
                        }
                        catch (Exception)
                        {
                            ExecutingSession.FileConnectionTxt = null;
                        }
                        //Hand the failure to the caller rather than return partial data
                        throw;
                    }
                }


                //Execute for a CSV file
                if (ExecutingSession.FileType == TransferSession.FileConnectionType.Csv)
                {
                    //define our file parser to read the file.
                    try
                    {
                        using (TextFieldParser parser = ExecutingSession.FileConnectionCsv)
                        {
                            parser.TextFieldType = FieldType.Delimited;
                            parser.SetDelimiters(new string[] { GetOptionForDelimiterFromExecutingSession });



                            parser.HasFieldsEnclosedInQuotes = GetOptionForHasFieldsEnclosedInQuotesFromExecutingSession;


                            //define our initial starting counter
                            int iRowCount = 0;

                            //Parse the data
                            while (!parser.EndOfData)
                            {
                                //Processing row
                                string[] fields = parser.ReadFields();

                                //Check if we are loading headers or row data
                                //Here the logic that is used is whether or not
                                //we have defined a header row. We do that
                                //by evaluating our "iRowCount" where
                                //if this is our first processed row.
                                string[] thisRow = null;
                                if (iRowCount == 0)
                                {
                                    //Define just our header row
                                    FieldsUsedForHeaders = new string[fields.Length];
                                }
                                //In prefix mode every row, the first included, is data
                                thisRow = new string[FieldsUsedForHeaders.Length];
                                int iFieldCount = 0;
                                int iFieldCountHeader = 1;

                                foreach (string field in fields)
                                {
                                    //Check if we are defining our headers
                                    //as they are the first row in the parsed data
                                    //or if we need to process row data
                                    if (iRowCount == 0)
                                    {

                                        FieldsUsedForHeaders[iFieldCount] = thisPrefix + iFieldCountHeader.ToString();
                                        thisRow[iFieldCount] = FormatSQLString(field);
                                        iFieldCount++;
                                        iFieldCountHeader++;
                                    }
                                    else
                                    {
                                        //Leverage our columns for indexing
                                        //Fields beyond the header row are skipped if the file
                                        //we are ingesting is poorly constructed
                                        if (iFieldCount < FieldsUsedForHeaders.Length)
                                        {
                                            //Escape our data for SQL.
                                            thisRow[iFieldCount] = FormatSQLString(field);
                                            iFieldCount++;
                                        }
                                    }
                                }
                                

                                //In prefix mode the first row is data as well, so every row is stored.
                                DataRow.Add(thisRow);

                                iRowCount += 1;
                            }

                            ExecutingSession.FileConnectionCsv = new TextFieldParser(ExecutingSession.strFileName);
                        }
                    }
                    catch (Exception)
                    {
                        try
                        {
                            ExecutingSession.FileConnectionCsv = new TextFieldParser(ExecutingSession.strFileName);
                        }
                        catch (Exception)
                        {
                            ExecutingSession.FileConnectionCsv = null;
                        }
                        //Hand the failure to the caller rather than return partial data
                        throw;
                    }
                }

            }

            Tuple<string[], List<string[]>> HeadersToDataRows = new Tuple<string[], List<string[]>>(FieldsUsedForHeaders, DataRow);

            return HeadersToDataRows;
        }

        private void handle_close_tab_click(object sender, RoutedEventArgs e)
        {
            string thisTag = ((CrossButton)sender).Tag.ToString();

            //Remove all session tabs, keeping the + Session tab.
            for (int i = TabSession.Items.Count-2; i > -1; i--)
            {
                TabSession.Items.RemoveAt(i);
            }

            //Remove the containing TabItemSession
            TabItemSession closedTab = theseTabs.Find(t => t.Index == Convert.ToInt16(thisTag));
            theseTabs.Remove(closedTab);

            //reconfigure tabs
            int newIndex = 0;
            foreach(TabItemSession thisTabSession in theseTabs)
            {
                thisTabSession.Index = newIndex;
                thisTabSession.ReconfigureButtons();
                TabSession.Items.Insert(thisTabSession.Index, thisTabSession.Tab);
                newIndex++;
            }
        }

        private void executeSaveAs()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = "MelveRenEncryptionSession"; // Default file name
            dlg.DefaultExt = ".fws"; // Default file extension
            dlg.Filter = "FWS (*.fws)|*.fws"; // Filter files by extension

            // Show save file dialog box
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                string filename = dlg.FileName;
                CurrentSession.SaveFilePath = filename;
                StreamWriter writer = new StreamWriter(filename);
                

                XmlDocument xmlDoc = new XmlDocument();
                XmlNode docNode = xmlDoc.CreateElement("ElraRel");
                xmlDoc.AppendChild(docNode);

                XmlAttribute sessionNode = xmlDoc.CreateAttribute("sessionName");
                sessionNode.Value = System.IO.Path.GetFileName(dlg.FileName);
                docNode.Attributes.Append(sessionNode);


                XmlNode configNode = xmlDoc.CreateElement("sessionInformation");
                XmlAttribute thisTextBoxNode = xmlDoc.CreateAttribute("thisTextBox");
                thisTextBoxNode.Value = StringCipher.Encrypt(CurrentSession.thisTextBox.Text, "SESSION_PASSPHRASE_PLACEHOLDER");
                configNode.Attributes.Append(thisTextBoxNode);

                XmlAttribute thisTextBoxResultNode = xmlDoc.CreateAttribute("thisTextBoxResult");
                thisTextBoxResultNode.Value = StringCipher.Encrypt(CurrentSession.thisTextBoxResult.Text, "SESSION_PASSPHRASE_PLACEHOLDER");
                configNode.Attributes.Append(thisTextBoxResultNode);

                XmlAttribute thisTextBoxNotesNode = xmlDoc.CreateAttribute("thisTextBoxNotes");
                thisTextBoxNotesNode.Value = StringCipher.Encrypt(CurrentSession.thisTextBoxNotes.Text, "SESSION_PASSPHRASE_PLACEHOLDER");
                configNode.Attributes.Append(thisTextBoxNotesNode);


                docNode.AppendChild(configNode);

                writer.Write("<?xml version=\"1.0\"?>" + xmlDoc.InnerXml);
                writer.Close();
            }
        }

        private void executeSave()
        {
            string filename = CurrentSession.SaveFilePath;
            StreamWriter writer = new StreamWriter(filename);
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode docNode = xmlDoc.CreateElement("ElraRel");
            xmlDoc.AppendChild(docNode);



            XmlAttribute sessionNode = xmlDoc.CreateAttribute("sessionName");
            sessionNode.Value = System.IO.Path.GetFileName(filename);
            docNode.Attributes.Append(sessionNode);


            XmlNode configNode = xmlDoc.CreateElement("sessionInformation");
            XmlAttribute thisTextBoxNode = xmlDoc.CreateAttribute("thisTextBox");
            thisTextBoxNode.Value = StringCipher.Encrypt(CurrentSession.thisTextBox.Text, "SESSION_PASSPHRASE_PLACEHOLDER");
            configNode.Attributes.Append(thisTextBoxNode);

            XmlAttribute thisTextBoxResultsNode = xmlDoc.CreateAttribute("thisTextBoxResult");
            thisTextBoxResultsNode.Value = StringCipher.Encrypt(CurrentSession.thisTextBoxResult.Text, "SESSION_PASSPHRASE_PLACEHOLDER");
            configNode.Attributes.Append(thisTextBoxResultsNode);

            XmlAttribute thisTextBoxNotesNode = xmlDoc.CreateAttribute("thisTextBoxNotes");
            thisTextBoxNotesNode.Value = StringCipher.Encrypt(CurrentSession.thisTextBoxNotes.Text, "SESSION_PASSPHRASE_PLACEHOLDER");
            configNode.Attributes.Append(thisTextBoxNotesNode);



            docNode.AppendChild(configNode);

            writer.Write("<?xml version=\"1.0\"?>" + xmlDoc.InnerXml);
            writer.Close();
        }

        private void handle_save_tab_click(object sender, RoutedEventArgs e)
        {
            //This tag is the current session index
            string thisTag = ((SaveButton)sender).Tag.ToString();

            //Convert our thisTag to an integer
            int tabIndex = Convert.ToInt16(thisTag);

            //Set our active index as selected
            TabSession.SelectedIndex = tabIndex;

            //Find the session of the currently selected index

            TabItemSession found = theseTabs.Find(t => t.Index == TabSession.SelectedIndex);
            if (found != null)
                CurrentSession = found.TransferSession;




            //If there is an existing save location we ask whether to overwrite it,
            //otherwise we save to a new location.
            if (!string.IsNullOrEmpty(CurrentSession.SaveFilePath))
            {
                MessageBoxResult mbr = System.Windows.MessageBox.Show(this, "Do you want to overwrite the current save location?", "Session Overwrite", MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);

                if(mbr == MessageBoxResult.Yes)
                {
                    executeSave();
                }
                else if (mbr == MessageBoxResult.No)
                {
                    executeSaveAs();
                }
                else
                {
                    return;
                }

            }
            else
            {
                executeSaveAs();
            }
        }


        /// <summary>
        /// Builds a session tab in code, as ReconfigureButtons builds its header: the JavaScript
        /// code, result and notes boxes that a session file keeps, and the file options that the
        /// GetOptionFor getters read, each with a caption. Without a RootNode the title is
        /// "Session " + SessionCount, the pattern the Save menu item relies on to choose Save As.
        /// With one (Open Session) the title is the file's session name and the three boxes take
        /// the decrypted texts of ConfigNode. The tab goes in before + Session, is selected and
        /// becomes CurrentSession.
        /// </summary>
        public void AddSession(XmlNode RootNode, XmlNode ConfigNode)
        {
            TransferSession thisSession = new TransferSession();

            System.Windows.Controls.Grid thisGrid = new System.Windows.Controls.Grid();
            thisGrid.Margin = new Thickness(5.0);
            ColumnDefinition gridCol1 = new ColumnDefinition();
            gridCol1.Width = new GridLength(0, GridUnitType.Auto);
            ColumnDefinition gridCol2 = new ColumnDefinition();
            gridCol2.Width = new GridLength(1, GridUnitType.Star);
            thisGrid.ColumnDefinitions.Add(gridCol1);
            thisGrid.ColumnDefinitions.Add(gridCol2);

            //Each row holds its caption in column 0 and its control in column 1
            void AddRow(string caption, UIElement control)
            {
                RowDefinition gridRow = new RowDefinition();
                gridRow.Height = new GridLength(0, GridUnitType.Auto);
                thisGrid.RowDefinitions.Add(gridRow);

                System.Windows.Controls.Label lblCaption = new System.Windows.Controls.Label();
                lblCaption.Content = caption;
                thisGrid.Children.Add(lblCaption);
                System.Windows.Controls.Grid.SetRow(lblCaption, thisGrid.RowDefinitions.Count - 1);
                System.Windows.Controls.Grid.SetColumn(lblCaption, 0);

                thisGrid.Children.Add(control);
                System.Windows.Controls.Grid.SetRow(control, thisGrid.RowDefinitions.Count - 1);
                System.Windows.Controls.Grid.SetColumn(control, 1);
            }

            System.Windows.Controls.TextBox NewMultiLineTextBox()
            {
                System.Windows.Controls.TextBox thisBox = new System.Windows.Controls.TextBox();
                thisBox.AcceptsReturn = true;
                thisBox.AcceptsTab = true;
                thisBox.TextWrapping = TextWrapping.Wrap;
                thisBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                thisBox.Height = 120.0;
                return thisBox;
            }

            //The three texts that a session file keeps
            thisSession.thisTextBox = NewMultiLineTextBox();
            AddRow("JavaScript Code:", thisSession.thisTextBox);
            thisSession.thisTextBoxResult = NewMultiLineTextBox();
            AddRow("Result:", thisSession.thisTextBoxResult);
            thisSession.thisTextBoxNotes = NewMultiLineTextBox();
            AddRow("Notes:", thisSession.thisTextBoxNotes);

            //The data file: its path with a Browse button, its type, and a Preview button
            thisSession.txtFilePath = new System.Windows.Controls.TextBox();
            thisSession.txtFilePath.IsReadOnly = true;
            System.Windows.Controls.Button btnBrowse = new System.Windows.Controls.Button();
            btnBrowse.Content = "Browse...";
            btnBrowse.Click += handle_browse_file_click;
            DockPanel thisFilePanel = new DockPanel();
            DockPanel.SetDock(btnBrowse, Dock.Right);
            thisFilePanel.Children.Add(btnBrowse);
            thisFilePanel.Children.Add(thisSession.txtFilePath);
            AddRow("Data File:", thisFilePanel);
            thisSession.lblFileTypeValue = new System.Windows.Controls.Label();
            AddRow("File Type:", thisSession.lblFileTypeValue);
            System.Windows.Controls.Button btnPreview = new System.Windows.Controls.Button();
            btnPreview.Content = "Preview";
            btnPreview.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            btnPreview.Click += handle_preview_file_click;
            AddRow("File Preview:", btnPreview);

            //The file options read by the GetOptionFor getters
            thisSession.thisHasFieldsEnclosedInQuotes = new System.Windows.Controls.CheckBox();
            AddRow("Fields Enclosed In Quotes:", thisSession.thisHasFieldsEnclosedInQuotes);
            thisSession.txtDelimiter = new System.Windows.Controls.TextBox();
            thisSession.txtDelimiter.Text = ",";
            AddRow("Delimiter:", thisSession.txtDelimiter);
            thisSession.ChkUseFileHeaderAsColumnNames = new System.Windows.Controls.CheckBox();
            thisSession.ChkUseFileHeaderAsColumnNames.IsChecked = true;
            AddRow("Use File Header As Column Names:", thisSession.ChkUseFileHeaderAsColumnNames);
            thisSession.ChkUsePrefixAsColumnNames = new System.Windows.Controls.CheckBox();
            AddRow("Use Prefix As Column Names:", thisSession.ChkUsePrefixAsColumnNames);
            thisSession.txtColumnPrefix = new System.Windows.Controls.TextBox();
            AddRow("Column Prefix:", thisSession.txtColumnPrefix);
            thisSession.txtSchemaTableName = new System.Windows.Controls.TextBox();
            AddRow("Schema.Table:", thisSession.txtSchemaTableName);
            thisSession.txtTableColumnWidth = new System.Windows.Controls.TextBox();
            AddRow("Table Column Width:", thisSession.txtTableColumnWidth);
            thisSession.RecreateTableIfExists = new System.Windows.Controls.CheckBox();
            AddRow("Recreate Table If Exists:", thisSession.RecreateTableIfExists);
            //Its getter parses the text as an Int16
            thisSession.txtMaxSimConnections = new System.Windows.Controls.TextBox();
            thisSession.txtMaxSimConnections.Text = "1";
            AddRow("Max Simultaneous Connections:", thisSession.txtMaxSimConnections);

            ScrollViewer thisScroll = new ScrollViewer();
            thisScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            thisScroll.Content = thisGrid;
            TabItem thisTab = new TabItem();
            thisTab.Content = thisScroll;

            string thisTitle = "";
            if (RootNode != null)
            {
                //Opened from a session file: its name and its decrypted texts
                thisTitle = RootNode.Attributes["sessionName"].Value;
                thisSession.thisTextBox.Text = StringCipher.Decrypt(ConfigNode.Attributes["thisTextBox"].Value, "SESSION_PASSPHRASE_PLACEHOLDER");
                thisSession.thisTextBoxResult.Text = StringCipher.Decrypt(ConfigNode.Attributes["thisTextBoxResult"].Value, "SESSION_PASSPHRASE_PLACEHOLDER");
                thisSession.thisTextBoxNotes.Text = StringCipher.Decrypt(ConfigNode.Attributes["thisTextBoxNotes"].Value, "SESSION_PASSPHRASE_PLACEHOLDER");
            }
            else
            {
                thisTitle = "Session " + SessionCount;
                SessionCount++;
            }

            //The new tab takes the next index, in front of the + Session tab
            TabItemSession thisTabSession = new TabItemSession(thisTitle, theseTabs.Count, thisTab, thisSession);
            theseTabs.Add(thisTabSession);
            TabSession.Items.Insert(thisTabSession.Index, thisTab);
            thisTabSession.ReconfigureButtons();
            CurrentSession = thisSession;
        }

        /*-----------------Menu Code-------------------*/
        private void new_session_event_click(object sender, RoutedEventArgs e)
        {
            AddSession(null, null);
        }

        private void handle_open_session_click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".fws"; // Default file extension
            dlg.Filter = "FWS (*.fws)|*.fws"; // Filter files by extension

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // Open document
                string filename = dlg.FileName;
                CurrentSession = new TransferSession();

                string fileContents = System.IO.File.ReadAllText(filename);
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(fileContents);

                XmlNode RootNode = document.SelectSingleNode("ElraRel");
                XmlNode ConfigNode = document.SelectSingleNode("ElraRel//sessionInformation");
                AddSession(RootNode, ConfigNode);
                CurrentSession.SaveFilePath = filename;
            }
        }

        private void handle_close_session_click(object sender, RoutedEventArgs e)
        {

            //Find our selected session data
            TabItemSession found = theseTabs.Find(t => t.Index == TabSession.SelectedIndex);
            if (found != null)
                CurrentSession = found.TransferSession;
            else
                return;


            //This tag is the current session index
            string thisTag = TabSession.SelectedIndex.ToString();


            //Remove all session tabs, keeping the + Session tab.
            for (int i = TabSession.Items.Count - 2; i > -1; i--)
            {
                TabSession.Items.RemoveAt(i);
            }


            //Remove the containing TabItemSession
            TabItemSession closedTab = theseTabs.Find(t => t.Index == Convert.ToInt16(thisTag));
            theseTabs.Remove(closedTab);

            //reconfigure tabs
            int newIndex = 0;
            foreach (TabItemSession thisTabSession in theseTabs)
            {
                thisTabSession.Index = newIndex;
                thisTabSession.ReconfigureButtons();
                TabSession.Items.Insert(thisTabSession.Index, thisTabSession.Tab);
                newIndex++;
            }

           
        }

        private void handle_save_session_click(object sender, RoutedEventArgs e)
        {

            //Find our selected session data
            TabItemSession found = theseTabs.Find(t => t.Index == TabSession.SelectedIndex);
            if (found != null)
                CurrentSession = found.TransferSession;
            else
                return;

            //Evaluate our previous title
            string[] patterns = {
                "^Session \\d{1}$",
                "^Session \\d{2}$",
                "^Session \\d{3}$",
                "^Session \\d{4}$"
            };


            bool triggerSaveAs = false;
            foreach (string pattern in patterns)
            {
                if (Regex.IsMatch(found.Previous_title, pattern))
                {
                    triggerSaveAs = true;
                }
            }

            if (triggerSaveAs)
            {
                executeSaveAs();
            }
            else
            {
                executeSave();

            }
        }

        private void handle_save_as_session_click(object sender, RoutedEventArgs e)
        {

            //Find our selected session data
            TabItemSession found = theseTabs.Find(t => t.Index == TabSession.SelectedIndex);
            if (found != null)
                CurrentSession = found.TransferSession;
            else
                return;


            executeSaveAs();
        }

        private void handle_close_event_click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        private void handle_close_app_from_command(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        private void handle_new_session_from_command(object sender, RoutedEventArgs e)
        {
            AddSession(null, null);
        }

        private void handle_quick_start_guide_option_click(object sender, RoutedEventArgs e)
        {
            QuickStartGuideFTS thisWin = new QuickStartGuideFTS();
            thisWin.Owner = this;
            thisWin.Show();
        }

        private void handle_about_option_click(object sender, RoutedEventArgs e)
        {
            AboutWindow thisWin = new AboutWindow();
            thisWin.Owner = this;
            thisWin.Show();
        }

        /// <summary>
        /// Chooses the current session's data file and opens a connection of its type: a
        /// TextFieldParser for .csv and text files, an opened OLE DB connection for .xls and .xlsx.
        /// HDR=NO because the readers take row 0 as the header row themselves.
        /// </summary>
        private void handle_browse_file_click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Data files (*.txt;*.csv;*.xls;*.xlsx)|*.txt;*.csv;*.xls;*.xlsx"; // Filter files by extension

            // Show open file dialog box
            if (dlg.ShowDialog() != true)
                return;

            string filename = dlg.FileName;
            CurrentSession.strFileName = filename;
            CurrentSession.txtFilePath.Text = filename;

            //Close a connection left from an earlier choice
            if (CurrentSession.FileConnectionTxt != null)
                CurrentSession.FileConnectionTxt.Close();
            if (CurrentSession.FileConnectionCsv != null)
                CurrentSession.FileConnectionCsv.Close();
            if (CurrentSession.FileConnectionExcel != null)
                CurrentSession.FileConnectionExcel.Close();

            string extension = System.IO.Path.GetExtension(filename).ToLowerInvariant();
            if (extension == ".csv")
            {
                CurrentSession.FileType = TransferSession.FileConnectionType.Csv;
                CurrentSession.FileConnectionCsv = new TextFieldParser(filename);
            }
            else if (extension == ".xls" || extension == ".xlsx")
            {
                string excelVersion = (extension == ".xls") ? "Excel 8.0" : "Excel 12.0 Xml";
                CurrentSession.FileType = TransferSession.FileConnectionType.Excel;
                CurrentSession.FileConnectionExcel = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filename + ";Extended Properties=\"" + excelVersion + ";HDR=NO;IMEX=1\"");
                CurrentSession.FileConnectionExcel.Open();
            }
            else
            {
                CurrentSession.FileType = TransferSession.FileConnectionType.Text;
                CurrentSession.FileConnectionTxt = new TextFieldParser(filename);
            }

            CurrentSession.IsFileOpen = true;
            CurrentSession.lblFileTypeValue.Content = CurrentSession.FileType.ToString();
        }

        private void handle_preview_file_click(object sender, RoutedEventArgs e)
        {
            FilePreviewWindow thisWin = new FilePreviewWindow(this);
            thisWin.Owner = this;
            thisWin.Show();
        }

        /*-----------------Menu code -----------------*/

        /* -----------------Handle Event Handlers---< Controls events > ------------------------*/

        private void TabItem_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        private void TabItem_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            AddSession(null, null);
        }

        private void TabSession_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

            //Keep our selection from being on + Session Tab
            if (TabSession.SelectedIndex == TabSession.Items.Count - 1)
            {
                TabSession.SelectedIndex = TabSession.Items.Count - 2;
            }
            else
            {
                //Should capture our current session
                if (TabSession.SelectedIndex > -1)
                {

                    TransferSessionIdx = TabSession.SelectedIndex;
                    TabItemSession found = theseTabs.Find(t => t.Index == TabSession.SelectedIndex);
                    if (found != null)
                        CurrentSession = found.TransferSession;
                }
            }
        }

        private string FormatSQLString(string thisStr)
        {
            if (!string.IsNullOrEmpty(thisStr))
            {
                return thisStr.Replace("'", "''");
            }
            else
                return thisStr;
        }
        /* -----------------Handle Event Handlers ------------------------*/
    }

   
}
