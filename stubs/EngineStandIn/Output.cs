// Engine stand-in: what the engine writes. Results are one self-closing element a line
// (<item a="v" .../>) in the --o= file (standard output when the command names none, as for the
// folder listing); every line is flushed at once because the backup reads the file while the
// engine runs. Errors go as text lines to the --e= file (made empty at the start of every run),
// which EVSError reads afterwards.
using System;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;

namespace EngineStandIn
{
    internal sealed class Output : IDisposable
    {
        private readonly TextWriter writer;
        private readonly string errorPath;
        private readonly bool ownsWriter;
        public int ErrorCount;

        public Output(string outPath, string errorPath)
        {
            this.errorPath = string.IsNullOrEmpty(errorPath) ? null : Paths.Native(errorPath);
            if (this.errorPath != null)
            {
                // The engine writes its error file on every run: empty when the run has none.
                string errorFolder = Path.GetDirectoryName(this.errorPath);
                if (!string.IsNullOrEmpty(errorFolder))
                    Directory.CreateDirectory(errorFolder);
                File.WriteAllText(this.errorPath, string.Empty);
            }
            if (string.IsNullOrEmpty(outPath))
            {
                writer = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
            }
            else
            {
                string path = Paths.Native(outPath);
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
                writer = new StreamWriter(fs, new UTF8Encoding(false)) { AutoFlush = true };
            }
            ownsWriter = true;
        }

        public void Line(string text)
        {
            writer.Write(text + "\n");
        }

        /// <summary>Writes &lt;item name="value" .../&gt; from name, value pairs.</summary>
        public void Item(params object[] pairs)
        {
            StringBuilder sb = new StringBuilder("<item");
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                if (pairs[i + 1] == null)
                    continue;
                string value = Convert.ToString(pairs[i + 1], CultureInfo.InvariantCulture) ?? string.Empty;
                sb.Append(' ').Append(pairs[i]).Append("=\"").Append(SecurityElement.Escape(value)).Append('"');
            }
            Line(sb.Append("/>").ToString());
        }

        public void Error(string text)
        {
            ErrorCount++;
            Console.Error.WriteLine("engine stand-in: " + text);
            if (errorPath == null)
                return;
            string folder = Path.GetDirectoryName(errorPath);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            File.AppendAllText(errorPath, text + "\n", new UTF8Encoding(false));
        }

        public void Dispose()
        {
            if (ownsWriter)
                writer.Dispose();
        }
    }
}
