/*
 * Writes log lines to a file or to the console, with the destination fixed when the object is
 * created, and never lets an error reach the caller. Write formats the message with the invariant
 * culture, prefixes the local time to the millisecond, and writes under a lock.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace DsPlayer
{
    /// <summary>
    /// ログ出力クラス
    /// Writes one line with a timestamp per call to the log file or to the console.
    /// </summary>
    public class LogWriter
    {
        #region Enums
        /// <summary>
        /// ログの出力先
        /// </summary>
        public enum OUTPUT_DEST
        {
            /// <summary>
            /// With NONE, Write returns before doing any formatting.
            /// </summary>
            NONE = 0,
            FILE = 1,
            CONSOLE = 2
        }
        #endregion
        #region Member variables
        private readonly OUTPUT_DEST dest;
        private readonly string logPath;
        /// <summary>
        /// Serializes writes from different threads so their lines do not interleave in the file.
        /// </summary>
        private readonly object lockObject = new object();
        #endregion
        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dest">出力先</param>
        /// <param name="logPath">ログファイルのパス (FILE の場合)</param>
        public LogWriter(OUTPUT_DEST dest, string logPath)
        {
            this.dest = dest;
            this.logPath = logPath;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// ログを1行出力する。例外は投げない。
        /// </summary>
        /// <param name="format">書式 (args が無い場合はそのまま出力)</param>
        /// <param name="args">書式の引数</param>
        public void Write(string format, params object[] args)
        {
            if (dest == OUTPUT_DEST.NONE)
            {
                return;
            }

            try
            {
                string text = format ?? string.Empty;
                // With no args, the text is written as is, so braces in it need no escaping.
                if (args != null && args.Length > 0)
                {
                    try
                    {
                        text = string.Format(CultureInfo.InvariantCulture, text, args);
                    }
                    catch (FormatException)
                    {
                        // If the format is invalid, for example "x={1}" with only one argument,
                        // the raw text is written followed by the arguments joined with spaces.
                        text = text + " " + string.Join(" ", args);
                    }
                }
                string line = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + text;

                lock (lockObject)
                {
                    switch (dest)
                    {
                        case OUTPUT_DEST.FILE:
                            // With FILE and an empty path, nothing is written.
                            if (!string.IsNullOrEmpty(logPath))
                            {
                                // The file is opened, appended to in UTF-8 and closed again for
                                // every line.
                                File.AppendAllText(logPath, line + Environment.NewLine, Encoding.UTF8);
                            }
                            break;
                        case OUTPUT_DEST.CONSOLE:
                            Console.WriteLine(line);
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // ログ出力の失敗は無視する
            }
        }
        #endregion
    }
}
