/*
 * Appends caller messages to a daily log file; Initialize must succeed first to fix the log name
 * and folder, otherwise Log throws.
 */
using System;
using System.IO;

namespace Obrenex.PACSConnector
{
    public class LogWriterCOM
    {
        string _name;
        string _path;
        int _level;
        bool _initialized;

        public LogWriterCOM()
        {
        }

        public bool Initialize(string name, string path, int level)
        {
            _name = name;
            _path = path;
            _level = level;
            // A null or empty path falls back to the temp folder; a nonexistent folder throws,
            // leaving the writer uninitialized.
            if (String.IsNullOrEmpty(_path))
            {
                _path = Path.GetTempPath();
            }
            else if (!Directory.Exists(_path))
            {
                throw new ArgumentException("Invalid argument: file path does not exist or is in an invalid format.");

            }
            _initialized = true;
            return true;
        }

        public void Log(int level, string message)
        {
            if (!_initialized)
            {
                throw new InvalidOperationException("LogWriter must be initialized before the Logging can occur.");
            }

            // The file name is the log name plus the date as yyyyMMdd, so entries move to a new
            // file each day.
            File.AppendAllText(Path.Combine(_path, string.Format("{0}_{1:yyyyMMdd}.log", _name, DateTime.Now)), String.Format("{0}\t{1}\r\n", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"), message));
        }
    }
}
