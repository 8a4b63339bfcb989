// Stand-in for the Windows service control manager (System.ServiceProcess.ServiceController), whose
// Mono version throws NotImplementedException on Linux.
// Contract: services.txt beside this dll registers one service a line, "ServiceName|DisplayName|Program"
// (Program relative to this folder). Start runs the program (an .exe through mono) and writes its
// process id to <ServiceName>.pid beside this dll; the service is Running while that process lives,
// seen from any process, else Stopped. Stop kills the process and removes the pid file. ExecuteCommand
// appends the command number as a line to <ServiceName>.commands beside this dll, which the running
// service watches. Start on a missing program, Stop and ExecuteCommand on a stopped service throw
// InvalidOperationException. An unregistered name reads as Stopped with its name as display name,
// and Start then throws InvalidOperationException.
using System.Diagnostics;
using System.IO;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4
    }

    public class ServiceController : IDisposable
    {
        private static readonly string folder = Path.GetDirectoryName(new Uri(typeof(ServiceController).Assembly.EscapedCodeBase).LocalPath);
        private readonly string name;
        private string displayName;
        private string program;
        private Process process;

        public ServiceController(string name)
        {
            this.name = name;
            this.Refresh();
        }

        public string DisplayName
        {
            get { return this.displayName; }
        }

        public ServiceControllerStatus Status
        {
            get { return this.process != null ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped; }
        }

        private string PidFile
        {
            get { return Path.Combine(folder, this.name + ".pid"); }
        }

        /// <summary>
        /// Reads the registration and the process state again.
        /// </summary>
        public void Refresh()
        {
            this.displayName = this.name;
            this.program = null;
            foreach (string line in File.ReadAllLines(Path.Combine(folder, "services.txt")))
            {
                string[] fields = line.Split('|');
                if (fields.Length == 3 && fields[0] == this.name)
                {
                    this.displayName = fields[1];
                    this.program = Path.Combine(folder, fields[2]);
                }
            }
            this.process = null;
            try
            {
                Process p = Process.GetProcessById(int.Parse(File.ReadAllText(this.PidFile).Trim()));
                if (!p.HasExited)
                {
                    this.process = p;
                }
            }
            catch (Exception)
            {
                // no pid file or no such process: stopped
            }
        }

        public void Start()
        {
            if (this.program == null || !File.Exists(this.program))
            {
                throw new InvalidOperationException(this.program == null
                    ? string.Format("Service {0} is not registered in services.txt.", this.name)
                    : string.Format("Cannot start service {0}: program {1} not found.", this.name, this.program));
            }
            ProcessStartInfo info = this.program.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
                ? new ProcessStartInfo("mono", "\"" + this.program + "\"")
                : new ProcessStartInfo(this.program);
            info.UseShellExecute = false;
            info.WorkingDirectory = folder;
            this.process = Process.Start(info);
            File.WriteAllText(this.PidFile, this.process.Id.ToString());
        }

        public void Stop()
        {
            this.CheckRunning();
            this.process.Kill();
            this.process.WaitForExit(5000);
            File.Delete(this.PidFile);
            this.process = null;
        }

        public void ExecuteCommand(int command)
        {
            this.CheckRunning();
            File.AppendAllText(Path.Combine(folder, this.name + ".commands"), command + Environment.NewLine);
        }

        private void CheckRunning()
        {
            this.Refresh();
            if (this.process == null)
            {
                throw new InvalidOperationException(string.Format("Service {0} is not running.", this.name));
            }
        }

        public void Dispose()
        {
        }
    }
}
