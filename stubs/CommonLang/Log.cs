// Stand-in for the maker's CommonLang.Log: named loggers writing to the console.
using System;

namespace CommonLang.Log
{
    public class Logger
    {
        public readonly string Name;
        internal Logger(string name) { Name = name; }
        public void Error(string message, Exception error)
        {
            Console.WriteLine("[ERROR] " + Name + ": " + message + (error != null ? Environment.NewLine + error : ""));
        }
    }

    public static class LoggerFactory
    {
        public static Logger GetLogger(string name) { return new Logger(name); }
    }
}
