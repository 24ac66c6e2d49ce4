/*
 * Keeps an in-memory list of LogEvent entries capped at MaxEvents, filtered by four per-level
 * switches, and writes it out on request. The add helpers check their switch, build a LogEvent and
 * pass it to addLogEvent. That method checks the switch again under a lock on the collection,
 * drops the oldest entry when the cap is reached, then appends. SaveLogFile moves any existing
 * file to a .bak copy before writing, SaveLogXML writes an XML form, and rotation failures go to
 * the Windows Application event log through LogWindows.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

using PRILALIO.Base;

namespace PRILALIO
{    
    [Serializable]
    public class EventLog : PRILALIOBase
    {
        /// <summary>
        /// Cap on stored events, 10000 by default and never validated. With MaxEvents 0, an add to
        /// an empty list calls RemoveAt(0), which throws; the catch swallows it, so nothing is ever
        /// stored.
        /// </summary>
        private int _MaxEvents = 10000;
        public int MaxEvents
        {
            get { return _MaxEvents; }
            // Lowering the cap does not trim the list. With 12000 events and a cap of 10000, each
            // later add removes one and appends one, so the count stays at 12000.
            set {_MaxEvents = value; }
        }

        private ObservableCollection<LogEvent> _Events = new ObservableCollection<LogEvent>();
        public ObservableCollection<LogEvent> Events
        {
            get { return _Events; }
            set
            {
                if (value != _Events)
                {
                    _Events = value;
                    OnPropertyChanged("Events");
                }
            }
        }

        /// <summary>
        /// Debug starts off; Info, Warning and Error start on.
        /// </summary>
        private bool _LogDebug;
        public bool LogDebug
        {
            get { return _LogDebug; }
            set
            {
                if (value != _LogDebug)
                {
                    _LogDebug = value;
                    OnPropertyChanged("LogDebug");
                }
            }
        }

        private bool _LogInfo = true;
        public bool LogInfo
        {
            get { return _LogInfo; }
            set
            {
                if (value != _LogInfo)
                {
                    _LogInfo = value;
                    OnPropertyChanged("LogInfo");
                }
            }
        }

        private bool _LogError = true;
        public bool LogError
        {
            get { return _LogError; }
            set
            {
                if (value != _LogError)
                {
                    _LogError = value;
                    OnPropertyChanged("LogError");
                }
            }
        }

        private bool _LogWarning = true;
        public bool LogWarning
        {
            get { return _LogWarning; }
            set
            {
                if (value != _LogWarning)
                {
                    _LogWarning = value;
                    OnPropertyChanged("LogWarning");
                }
            }
        }

        #region Functions
        /// <summary>
        /// Saves next to the executing assembly as PRILALIO.LOG. Writing there can fail without
        /// rights to that folder, in which case the overload returns false.
        /// </summary>
        public bool SaveLogFile()
        {
            //build the default path.
            return SaveLogFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "PRILALIO.LOG"));
        }

        /// <summary>
        /// Returns false if the save fails. A failed move to .bak is only reported through
        /// LogWindows, and the save is still attempted.
        /// </summary>
        public bool SaveLogFile(string path)
        {
            //we're going to back up the previous version of the log file. We need to do it in a try/catch
            //block so we can gracefully handle if we don't have sufficient rights to this location.
            try
            {
                if (System.IO.File.Exists(path))
                {
                    FileInfo oldFile = new FileInfo(path);
                    //first try and delete the old bak file.
                    if (System.IO.File.Exists(path + ".bak"))
                    {
                        // The old .bak is deleted first because FileInfo.MoveTo fails when the
                        // destination exists. Delete and move share one try, so if the delete
                        // fails the move is skipped too.
                        FileInfo previousFile = new FileInfo(path + ".bak");
                        try { previousFile.Delete(); oldFile.MoveTo(path + ".bak"); }
                        catch (Exception fup)
                        {
                            LogWindows("FileLogger", fup.ToString());
                        }
                    }
                    else
                    {
                        try { oldFile.MoveTo(path + ".bak"); }
                        catch (Exception fup)
                        {
                            LogWindows("FileLogger", fup.ToString());
                        }
                    }
                }
                //save the binary file but return false if we failed.
                if (!saveBinaryFile(path))
                {
                    return false;
                }
                return true;
            }
            catch { return false; }
        }        

        /// <summary>
        /// Returns true only if the XML string loads as a well-formed document and saves; any
        /// exception, including a parse failure in LoadXml, gives false.
        /// </summary>
        public bool SaveLogXML(string path)
        {
            try
            {
                //get the XML string
                string xmlStr = getXMLString();
                //clean up the string for the XML document.
                xmlStr = xmlStr.Replace("+", ".");
                //load it into an XML document.
                XmlDocument doc = new XmlDocument();
                // Every plus sign in the string has already become a period, including any inside
                // event messages or values, so saved text can differ from what was logged.
                doc.LoadXml(xmlStr);
                //save it.
                doc.Save(path);
                return true;
            }
            catch { return false; }
        }

        #region Event Functions
        public void addLogEvent(LogEvent logevent)
        {
            try
            {
                lock (this.Events)
                {
                    // The switch is checked again here so that events passed straight to
                    // addLogEvent are filtered too. An event whose type matches none of the four
                    // listed types is never stored.
                    if ( (logevent.EventType == EventTypes.Debug && LogDebug) ||
                        (logevent.EventType == EventTypes.Information && LogInfo) ||
                        (logevent.EventType == EventTypes.Warning && LogWarning) ||
                        (logevent.EventType == EventTypes.Error && LogError) )
                    {
                        //see if we're at the max events. Remove the oldest item if we are.
                        if (this.Events.Count >= MaxEvents)
                        {
                            // Index 0 holds the oldest event because this method appends at the
                            // end, so removing it keeps the list in arrival order.
                            this.Events.RemoveAt(0);
                        }
                        this.Events.Add(logevent);
                    }
                }
            }
            catch { } //if loggin code fails, ignore it.
        }

        /// <summary>
        /// Checking LogDebug here as well avoids building a LogEvent that addLogEvent would
        /// discard.
        /// </summary>
        public void addDebugLogEvent(string message)
        {
            if (LogDebug)
            {
                LogEvent logevent = new LogEvent(EventTypes.Debug, message);
                addLogEvent(logevent);
            }
        }

        public void addDebugLogEvent(string message, string value)
        {
            if (LogDebug)
            {
                LogEvent logevent = new LogEvent(EventTypes.Debug, message, value);
                addLogEvent(logevent);
            }
        }


        public void addInfoLogEvent(string message)
        {
            if (LogInfo)
            {
                LogEvent logevent = new LogEvent(EventTypes.Information, message);
                addLogEvent(logevent);
            }
        }

        public void addInfoLogEvent(string message, string value)
        {
            if (LogInfo)
            {
                LogEvent logevent = new LogEvent(EventTypes.Information, message, value);
                addLogEvent(logevent);
            }
        }
                
        public void addWarningLogEvent(string message)
        {
            if (LogWarning)
            {
                LogEvent logevent = new LogEvent(EventTypes.Warning, message);
                addLogEvent(logevent);
            }
        }

        public void addWarningLogEvent(string message, string trace)
        {
            if(LogWarning)
            {
                LogEvent logevent = new LogEvent(EventTypes.Warning, message, trace);
                addLogEvent(logevent);
            }
        }

        /// <summary>
        /// Error is the only level whose helper takes a procedure, passed as the fourth constructor
        /// argument.
        /// </summary>
        public void addErrorLogEvent(string message, string trace, string procedure)
        {
            if (LogError)
            {
                LogEvent logevent = new LogEvent(EventTypes.Error, message, trace, procedure);
                addLogEvent(logevent);
            }
        }
        #endregion

        #region LogWindows Event
        /// <summary>
        /// Static, so it works without a log instance. It writes the message under the given source
        /// to the Windows Application log and swallows any failure, so it cannot throw back into a
        /// logging path.
        /// </summary>
        public static void LogWindows(string strSource, string strMessage)
        {
            try
            {
                System.Diagnostics.EventLog eventlog = new System.Diagnostics.EventLog();
                eventlog.Log = "Application";
                eventlog.Source = strSource;
                eventlog.WriteEntry(strMessage);
            }
            catch { } //supress the exception as we're bookkeeping.
        }
        #endregion
        #endregion
    }
}
