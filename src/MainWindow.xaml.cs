/*
 * Exposes the transfer options held in session controls as properties that can be read from any
 * thread, and sets up the window's shortcut keys, command bindings, resource dictionaries and
 * first session. Each getter runs a lambda through the control's Dispatcher with Invoke, copies
 * the control's value into a captured local, and returns that local once the lambda has finished
 * on the UI thread. Two matching sets of getters read the same controls, one from CurrentSession
 * and one from ExecutingSession, so the result depends on which session each field points at when
 * called. The constructor loads seven XAML resource dictionaries and postpones adding the first
 * session until the window's content has rendered.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;

using DataTransfer;
using Logger;
using Encrypter;
using System.Collections.Generic;

using System.Windows.Media.Animation;




namespace ElraRel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reads the quotes checkbox of CurrentSession. IsChecked is a nullable bool, and .Value
        /// needs it to be true or false; a box left in the indeterminate state would throw
        /// InvalidOperationException, and Invoke passes that exception back to the caller.
        /// </summary>
        public bool GetOptionForHasFieldsEnclosedInQuotes
        {
            get
            {
                bool returnValue = false;

                // Invoke blocks the calling thread until the lambda has run on the dispatcher that
                // owns the control, so returnValue is set before it is returned. WPF controls may
                // only be read on the thread that owns them, which is why a background caller
                // cannot read the checkbox directly.
                CurrentSession.thisHasFieldsEnclosedInQuotes.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = CurrentSession.thisHasFieldsEnclosedInQuotes.IsChecked.Value;
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Returns CurrentSession's delimiter text. For example, " ; " gives ";", a single tab
        /// gives the tab because trimming it would leave "", and an empty box gives "".
        /// </summary>
        public string GetOptionForDelimiter
        {
            get
            {
                string returnValue = "";

                CurrentSession.txtDelimiter.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            // Surrounding whitespace is trimmed, unless the delimiter is whitespace
                            // alone, such as a tab or space.
                            returnValue = CurrentSession.txtDelimiter.Text.Trim() == "" ? CurrentSession.txtDelimiter.Text : CurrentSession.txtDelimiter.Text.Trim();
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Reads CurrentSession's header-as-column-names checkbox; the same rule about a null
        /// IsChecked applies here.
        /// </summary>
        public bool GetOptionForUseFileHeaderAsColumnNames
        {
            get
            {
                bool returnValue = false;

                CurrentSession.ChkUseFileHeaderAsColumnNames.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = CurrentSession.ChkUseFileHeaderAsColumnNames.IsChecked.Value;
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Returns the schema or table name trimmed at both ends; a blank or whitespace-only box
        /// yields "".
        /// </summary>
        public string GetOptionForSchemaTableName
        {
            get
            {
                string returnValue = "";

                CurrentSession.txtSchemaTableName.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = CurrentSession.txtSchemaTableName.Text.Trim();
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Reads CurrentSession's prefix checkbox; IsChecked must be true or false for .Value to
        /// succeed.
        /// </summary>
        public bool GetOptionForUsePrefixAsColumnNames
        {
            get
            {
                bool returnValue = false;

                CurrentSession.ChkUsePrefixAsColumnNames.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = CurrentSession.ChkUsePrefixAsColumnNames.IsChecked.Value;
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Returns the column prefix trimmed at both ends, or "" when the box holds only
        /// whitespace.
        /// </summary>
        public string GetOptionForColumnPrefix
        {
            get
            {
                string returnValue = "";

                CurrentSession.txtColumnPrefix.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = CurrentSession.txtColumnPrefix.Text.Trim();
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Reads CurrentSession's recreate checkbox, with the same nullable IsChecked rule.
        /// </summary>
        public bool GetOptionForRecreateTableIfExists
        {
            get
            {
                bool returnValue = false;

                CurrentSession.RecreateTableIfExists.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = CurrentSession.RecreateTableIfExists.IsChecked.Value;
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// The column width comes back as trimmed text rather than a number, so any parsing or
        /// range check is left to the caller.
        /// </summary>
        public string GetOptionForTableColumnWidth
        {
            get
            {
                string returnValue = "";

                CurrentSession.txtTableColumnWidth.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = CurrentSession.txtTableColumnWidth.Text.Trim();
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// The trimmed text is parsed with Convert.ToInt16, so it must be a whole number from
        /// -32768 to 32767. For example, "8" gives 8, "40000" throws OverflowException, and "" or
        /// "abc" throws FormatException; each exception reaches the caller through Invoke. The
        /// short is widened to int when it is assigned.
        /// </summary>
        public int GetOptionForMaxSimultaneousConnections
        {
            get
            {
                int returnValue = 0;

                CurrentSession.txtMaxSimConnections.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = Convert.ToInt16(CurrentSession.txtMaxSimConnections.Text.Trim());
                        }
                    )
                );



                return returnValue;
            }
        }

        /// <summary>
        /// This getter and those that follow repeat the ones above control for control but read
        /// ExecutingSession. That field is kept apart from CurrentSession, so the two sets can give
        /// different values when the fields point at different sessions.
        /// </summary>
        public bool GetOptionForHasFieldsEnclosedInQuotesFromExecutingSession
        {
            get
            {
                bool returnValue = false;

                ExecutingSession.thisHasFieldsEnclosedInQuotes.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = ExecutingSession.thisHasFieldsEnclosedInQuotes.IsChecked.Value;
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Follows the same delimiter rule as the CurrentSession version: text that is whitespace
        /// only, such as a tab, is returned untrimmed.
        /// </summary>
        public string GetOptionForDelimiterFromExecutingSession
        {
            get
            {
                string returnValue = "";

                ExecutingSession.txtDelimiter.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = ExecutingSession.txtDelimiter.Text.Trim() == "" ? ExecutingSession.txtDelimiter.Text : ExecutingSession.txtDelimiter.Text.Trim();
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Reads the header checkbox of ExecutingSession; a null IsChecked throws.
        /// </summary>
        public bool GetOptionForUseFileHeaderAsColumnNamesFromExecutingSession
        {
            get
            {
                bool returnValue = false;

                ExecutingSession.ChkUseFileHeaderAsColumnNames.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = ExecutingSession.ChkUseFileHeaderAsColumnNames.IsChecked.Value;
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Returns the trimmed schema or table name from ExecutingSession, or "" when the box is
        /// blank.
        /// </summary>
        public string GetOptionForSchemaTableNameFromExecutingSession
        {
            get
            {
                string returnValue = "";

                ExecutingSession.txtSchemaTableName.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = ExecutingSession.txtSchemaTableName.Text.Trim();
                        }
                    )
                );


                return returnValue;
            }
        }

        public bool GetOptionForUsePrefixAsColumnNamesFromExecutingSession
        {
            get
            {
                bool returnValue = false;

                ExecutingSession.ChkUsePrefixAsColumnNames.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = ExecutingSession.ChkUsePrefixAsColumnNames.IsChecked.Value;
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Returns the trimmed column prefix from ExecutingSession.
        /// </summary>
        public string GetOptionForColumnPrefixFromExecutingSession
        {
            get
            {
                string returnValue = "";

                ExecutingSession.txtColumnPrefix.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = ExecutingSession.txtColumnPrefix.Text.Trim();
                        }
                    )
                );


                return returnValue;
            }
        }

        public bool GetOptionForRecreateTableIfExistsFromExecutingSession
        {
            get
            {
                bool returnValue = false;

                ExecutingSession.RecreateTableIfExists.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = ExecutingSession.RecreateTableIfExists.IsChecked.Value;
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Returns the column width from ExecutingSession as unparsed, trimmed text.
        /// </summary>
        public string GetOptionForTableColumnWidthFromExecutingSession
        {
            get
            {
                string returnValue = "";

                ExecutingSession.txtTableColumnWidth.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = ExecutingSession.txtTableColumnWidth.Text.Trim();
                        }
                    )
                );


                return returnValue;
            }
        }

        /// <summary>
        /// Has the same Int16 range and the same parse exceptions as
        /// GetOptionForMaxSimultaneousConnections, applied to ExecutingSession's box.
        /// </summary>
        public int GetOptionForMaxSimultaneousConnectionsFromExecutingSession
        {
            get
            {
                int returnValue = 0;

                ExecutingSession.txtMaxSimConnections.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = Convert.ToInt16(ExecutingSession.txtMaxSimConnections.Text.Trim());
                        }
                    )
                );



                return returnValue;
            }
        }

        /// <summary>
        /// Unlike the properties, this method takes the session as an argument and reads that
        /// session's thisTextBox, not the ExecutingSession field. The text is returned trimmed at
        /// both ends and is read on the box's own dispatcher.
        /// </summary>
        public string GetOptionForJavascriptCodeToEncryptFromExecutingSession(TransferSession thisTFS)
        {
            string returnValue = "";

            thisTFS.thisTextBox.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        () =>
                        {
                            returnValue = thisTFS.thisTextBox.Text.Trim();
                        }
                    )
                );

            return returnValue;
        }


        /// <summary>
        /// Each dictionary starts empty and gets its content only when the constructor sets its
        /// Source, so the dictionaries are empty until construction has reached those lines.
        /// </summary>
        public ResourceDictionary CloseTab = new ResourceDictionary();
        public ResourceDictionary CloseTabGrey = new ResourceDictionary();
        public ResourceDictionary SaveTab = new ResourceDictionary();
        public ResourceDictionary CheckMarkTab = new ResourceDictionary();
        public ResourceDictionary ErrorCrossTab = new ResourceDictionary();
        public ResourceDictionary PlayTab = new ResourceDictionary();
        public ResourceDictionary StopTab = new ResourceDictionary();

        /// <summary>
        /// Holds the window's sessions as TabItemSession objects; the list starts empty.
        /// </summary>
        public List<TabItemSession> theseTabs = new List<TabItemSession>();
        public int SessionCount = 1;

        //Access Field Data
        public TextBox txtUsername5 = null;
        /// <summary>
        /// These box fields start null and are not assigned anywhere in this file, so code that
        /// reads them must allow for null.
        /// </summary>
        public TextBox txtPassword5 = null;

        //Oracle Field Data
        public TextBox txtUsername7 = null;
        public TextBox txtPassword7 = null;

        //Excel Field Data
        public TextBox txtUsername11 = null;
        public TextBox txtPassword11 = null;


        /// <summary>
        /// CurrentSession and ExecutingSession both start null. Every getter above dereferences one
        /// of them and throws NullReferenceException until the matching field has been set.
        /// </summary>
        public TransferSession CurrentSession = null;
        public TransferSession ExecutingSession = null;

        public int TransferSessionIdx = 0;
        /// <summary>
        /// Starts false; nothing in this file changes it.
        /// </summary>
        public bool IsExecuting = false;

        public MainWindow()
        {
            // InitializeComponent must run first, because it builds the window's XAML-defined
            // content that the rest of the constructor and the getters rely on.
            InitializeComponent();

            // The gestures are added to the commands themselves, giving Ctrl+E for CloseAppCommand
            // and Ctrl+N for NewSessionCommand. They act in this window through the
            // CommandBindings added below, which route each command to its handler.
            CloseAppCommand.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));
            NewSessionCommand.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));

            // Defining command bindings and adding them to CommandBindings collection
            this.CommandBindings.Add(new CommandBinding(CloseAppCommand, handle_close_app_from_command));
            this.CommandBindings.Add(new CommandBinding(NewSessionCommand, handle_new_session_from_command));



            // Setting Source loads the referenced XAML file into the dictionary. The paths are
            // relative, so they resolve against the application's own resources.
            CloseTab.Source = new Uri("/Resources_D/CrossButton.xaml", UriKind.RelativeOrAbsolute);
            CloseTabGrey.Source = new Uri("/Resources_D/CrossButtonGrey.xaml", UriKind.RelativeOrAbsolute);
            SaveTab.Source = new Uri("/Resources_D/SaveButton.xaml", UriKind.RelativeOrAbsolute);
            CheckMarkTab.Source = new Uri("/Resources_D/CheckMarkButton.xaml", UriKind.RelativeOrAbsolute);
            ErrorCrossTab.Source = new Uri("/Resources_D/ErrorCrossButton.xaml", UriKind.RelativeOrAbsolute);
            PlayTab.Source = new Uri("/Resources_D/PlayButton.xaml", UriKind.RelativeOrAbsolute);
            StopTab.Source = new Uri("/Resources_D/StopButton.xaml", UriKind.RelativeOrAbsolute);

            // To handle the event after app is loaded
            this.ContentRendered += (sender, eventArgs) => Activate_App();

            // This runs inside the constructor, which is before ContentRendered can fire, so
            // TabItemSession already holds this window when Activate_App adds the first session.
            TabItemSession.setMainWindow(this);

            PropertiesManager rmProp = new PropertiesManager();
        }


        /// <summary>
        /// Called only from the ContentRendered handler, so the first session is added after the
        /// window's content has been shown. AddSession receives a null sender and null event
        /// arguments because it is called directly rather than raised by an event.
        /// </summary>
        void Activate_App()
        {
            AddSession(null, null);
        }
    }
}
