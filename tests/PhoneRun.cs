using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Zenronor.ChessProblems.Tests
{
    /// <summary>
    /// Runs the app on the stand-in device as a user would: one command a line in, the screens out.
    /// Each instance has its own isolated storage, kept from one run to the next.
    /// </summary>
    public sealed class PhoneRun : IDisposable
    {
        private readonly string home = Path.Combine(Path.GetTempPath(), "chessproblems-" + Guid.NewGuid().ToString("N"));

        public string Output { get; private set; }

        public int ExitCode { get; private set; }

        /// <summary>
        /// The last screen printed (from its "--- " header on).
        /// </summary>
        public string Screen
        {
            get { return Output.Substring(Output.LastIndexOf("\n--- /", StringComparison.Ordinal) + 1); }
        }

        public PhoneRun Run(params string[] commands)
        {
            return RunPage(null, commands);
        }

        public PhoneRun RunPage(string page, params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet");
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ChessProblems.dll"));
            if (page != null)
            {
                start.ArgumentList.Add(page);
            }
            start.Environment["XDG_DATA_HOME"] = home;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(String.Join("\n", commands) + "\nquit\n");
                process.StandardInput.Close();
                Output = process.StandardOutput.ReadToEnd().Replace("\r", "");
                process.WaitForExit();
                ExitCode = process.ExitCode;
            }
            Assert.True(ExitCode == 0, Output);
            return this;
        }

        public void Dispose()
        {
            if (Directory.Exists(home))
            {
                Directory.Delete(home, true);
            }
        }
    }
}
