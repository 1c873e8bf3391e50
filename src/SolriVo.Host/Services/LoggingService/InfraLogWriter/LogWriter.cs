using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Fei.Infra.LogWriter;

namespace SolriVo.Host.Services.LoggingService.InfraLogWriter
{
    #region Enums

    /// <summary>
    /// This enum defines equipments and software modules supported by the log writer.
    /// Each instrument has a unique category assigned to enable the
    /// filtering of the log file data.
    /// </summary>
    [Flags]
    public enum Category : uint
    {
        /// <summary>
        /// The program or device has changed state. Example: 
        /// "Status change from 'Operating' to 'Ready'." 
        /// No parameters.
        /// </summary>
        StateChange = 0X00000001,

        /// <summary>
        /// Logging of a significant program or device parameters
        /// that may be useful to track.  Example:  "Source
        /// temperature = '300'C"  Parameters may follow detail message.
        /// Parameter must be SignificantParameter's that have its own
        /// templates and constants for names.
        /// </summary>
        Parameter = 0X00000002,

        /// <summary>
        /// Logging of significant program or device function
        /// calls.  Example:  "Starting ApplyTune" 
        /// No parameters.
        /// </summary>
        MethodInvocation = 0X00000004,

        /// <summary>
        /// Logging of code logic that waits on an event or do some time
        /// consuming work that will have the user wait.
        /// Example:  "Waiting for scan to end".  
        /// No Parameters.
        /// </summary>
        Synchronization = 0X00000010,

        /// <summary>Any general information that may be useful</summary>
        Notification = 0X00000020,

        /// <summary>log entry for object construction</summary>
        Startup = 0X00000080,

        /// <summary>Task or service configuration messages</summary>
        Configuration = 0X00000100,

        ///<summary>Log significant communication events (bus status...)</summary>
        Communication = 0X00000200,

        /// <summary>Logging of hardware errors</summary>
        Hardware = 0X00000400,

        /// <summary>Logging of unintended processing errors</summary>
        InternalError = 0X00001000,

        /// <summary>Logging of program progression, especially conditional branches</summary>
        DecisionPoint = 0X00002000,

        /// <summary>Any service module</summary>
        Service = 0x00200000,

        /// <summary>available for project specific development</summary>
        Developer1 = 0X01000000,

        /// <summary>available for project specific development</summary>
        Developer2 = 0X02000000,

        /// <summary>available for project specific development</summary>
        Developer3 = 0X04000000,

        /// <summary>available for project specific development</summary>
        Developer4 = 0X08000000,

        /// <summary>available for project specific development</summary>
        Developer5 = 0X10000000,

        /// <summary>available for project specific development</summary>
        Developer6 = 0X20000000,

        /// <summary>available for project specific development</summary>
        Developer7 = 0X40000000,

        /// <summary>available for project specific development</summary>
        Developer8 = 0X80000000,

        /// <summary>
        /// All sets every bit except 0x00F00000, so it does not include Service (0x00200000).
        /// </summary>
        All = 0xFF0FFFFF
    };

    /// <summary>
    /// This enum defines the serverity level of the message to be logged.
    /// </summary>
    [Flags]
    public enum Severity : int
    {
        /// <summary>log review not necessary</summary>
        Informational = 0x0001,

        /// <summary>log reviewed only after test failure</summary>
        Warning = 0x0002,

        /// <summary>log reviewed regularlly during testing</summary>
        Error = 0x0004,

        /// <summary>log reviewed before starting another test</summary>
        Fatal = 0x0008
    };
    #endregion

    /// <summary>
    /// This is the log writer interface.
    /// </summary>
    public interface ILogWriter : IDisposable
    {
        void Write(string message, string originator, Severity severity, Category category);
    }

    /// <summary>
    /// This is the log writer base class to be inherited by file log writers.
    /// </summary>
    public class LogWriter : ILogWriter
    {
        #region Constants

        /// <summary>
        /// Maximum characters per log entry; longer messages are cut into chunks of this size.
        /// </summary>
        public const int MessageLengthLimit = 16000;

        #endregion

        #region Privates

        /// <summary>
        /// Null once disposed. Write and DisposeWriter both take WriterLock before touching it.
        /// </summary>
        protected CircularFileLogWriter Writer;

        // lock for syncing with dispose
        protected readonly object WriterLock = new object();

        /// <summary>Specifies if the writer is disposed</summary>
        protected bool IsDisposed;

        /// <summary>
        /// Maximum log file size in bytes, passed to CircularFileLogWriter when it is created.
        /// </summary>
        protected uint Size { get; }

        #endregion

        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// Base constructor of the file log writer class.
        /// </summary>
        /// <param name="fileName">the name of the file to log to</param>
        /// <param name="size">the log file size in bytes</param>
        protected LogWriter(string fileName, uint size)
        {
            FileName = fileName;
            Size = size;
            // Initialize is virtual and runs here, before any derived constructor body, so an
            // override sees only fields set by this constructor.
            Initialize();
        }

        #region IDisposable implementation

        /// <summary>
        /// Description:
        /// IDispose interface implementation to allow callers to call the destructor of this class explicitly.
        /// Dispose(true) is passed to release the underlying writer.
        /// GC.SuppressFinalize(this) is called to perform the operation once.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization of this object(no need for finalization)
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Description:
        /// Marks the writer as disposed and, when called via Dispose, releases the underlying writer.
        /// </summary>
        /// <param name="disposing">true implicit call via Dispose, false for explicit call via destructor</param>
        protected virtual void Dispose(bool disposing)
        {
            // Set before the disposing check so the finalizer path also marks the writer disposed.
            IsDisposed = true;

            // The finalizer path leaves the writer alone. Only Dispose releases it and clears
            // FileName, after which FileName is null.
            if (!disposing) return;

            DisposeWriter();
            FileName = null;
        }

        protected void DisposeWriter()
        {
            lock (WriterLock)
            {
                // Makes repeated Dispose calls harmless.
                if (Writer == null) return;
                Writer.Dispose();
                Writer = null;
            }
        }
        #endregion

        /// <summary>
        /// This method writes the message to the log file along with the severity, category and originator text. 
        /// Messages longer than the length limit are split over several log entries.
        /// </summary>
        /// <param name="message"> the message to log</param>
        /// <param name="originator">the calling module's name.</param>
        /// <param name="severity">the message's severity</param>
        /// <param name="category">the message's category</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void Write(string message, string originator, Severity severity, Category category)
        {
            // message must not be null, because its Length is read first.
            if (message.Length > MessageLengthLimit)
            {
                // The notice is well under the limit, so this nested call writes one entry and
                // does not recurse further. The Synchronized monitor on this is re-entrant.
                Write($"Following message exceeded the length limit ({message.Length} -> {MessageLengthLimit})! Will be split over next log entries.", originator, Severity.Warning, Category.Notification);
            }

            // Shared with DisposeWriter so the writer cannot be released between chunks of one
            // message.
            lock (WriterLock)
            {
                foreach (var item in SplitByLength(message, MessageLengthLimit))
                {
                    // After disposal Writer is null and chunks are dropped without error.
                    Writer?.Report(severity, category, originator, item);
                }
            }
        }

        public IEnumerable<string> SplitByLength(string str, int maxLength)
        {
            // An empty string yields no chunks, so nothing is written. Example: 40000 characters
            // with maxLength 16000 give chunks of 16000, 16000 and 8000.
            for (int index = 0; index < str.Length; index += maxLength)
            {
                // Math.Min trims the last chunk to what remains.
                yield return str.Substring(index, Math.Min(maxLength, str.Length - index));
            }
        }

        protected virtual void Initialize()
        {
            // Stops the writer from being created again after disposal.
            if (IsDisposed)
            {
                throw new ObjectDisposedException("LogWriter");
            }

            Writer = new CircularFileLogWriter(FileName, Size);
        }
    }

    public class RollingFileWriter : LogWriter
    {
        /// <summary>
        /// 5 * 1024 * 1024 = 5242880 bytes per log file.
        /// </summary>
        public RollingFileWriter(string fileName)
            : base(fileName, 5 * 1024 * 1024)
        {
        }
    }
}
