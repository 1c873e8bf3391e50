// Stand-in for FEI's infrastructure logging library (Fei.Infra.LogWriter), which no package registry serves:
// only the members that LogWriter calls. Each report is one line in the file; when the next line would take
// the file past its size, writing goes on from the start of the file.
using System;
using System.IO;
using System.Text;

using SolriVo.Host.Services.LoggingService.InfraLogWriter;

namespace Fei.Infra.LogWriter
{
    public class CircularFileLogWriter : IDisposable
    {
        private readonly FileStream stream;
        private readonly uint size;

        public CircularFileLogWriter(string fileName, uint size)
        {
            stream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            stream.Seek(0, SeekOrigin.End);
            this.size = size;
        }

        public void Report(Severity severity, Category category, string originator, string message)
        {
            byte[] entry = Encoding.UTF8.GetBytes($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}\t{severity}\t{category}\t{originator}\t{message}{Environment.NewLine}");

            if (stream.Position + entry.Length > size)
                stream.Position = 0;

            stream.Write(entry, 0, entry.Length);
            stream.Flush();
        }

        public void Dispose() => stream.Dispose();
    }
}
