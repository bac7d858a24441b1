// Stand-in for System.ServiceProcess (not Microsoft's code): the services of this machine as
// Windows keeps them, in the registry (Mono's): a service exists when
// HKLM\SYSTEM\CurrentControlSet\Services\<name> does; its state is that key's value StandInState
// ("Running", "Stopped" when missing). ServiceController reads and changes that state (start and
// stop finish at once, each told on standard error); ServiceBase runs a service program's
// OnStart/OnStop as the service control manager would.
using System.Reflection;
using System.Threading;
using Microsoft.Win32;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController : IDisposable
    {
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; set; }

        public ServiceControllerStatus Status
        {
            get
            {
                using (RegistryKey key = Open(false))
                {
                    object state = key.GetValue("StandInState");
                    return state != null && Enum.TryParse((string)state, out ServiceControllerStatus status) ? status : ServiceControllerStatus.Stopped;
                }
            }
        }

        public void Start()
        {
            Set(ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            Set(ServiceControllerStatus.Stopped);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            for (DateTime deadline = DateTime.Now + timeout; Status != desiredStatus; Thread.Sleep(100))
            {
                if (DateTime.Now > deadline)
                {
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                }
            }
        }

        public void Dispose()
        {
        }

        private RegistryKey Open(bool writable)
        {
            return Registry.LocalMachine.OpenSubKey(ServicesKey + ServiceName, writable)
                ?? throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
        }

        private void Set(ServiceControllerStatus status)
        {
            using (RegistryKey key = Open(true))
            {
                key.SetValue("StandInState", status.ToString());
            }
            Console.Error.WriteLine("Service stand-in: " + ServiceName + " " + status);
        }

        internal static void SetState(string name, ServiceControllerStatus status)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ServicesKey + name))
            {
                key.SetValue("StandInState", status.ToString());
            }
        }
    }

    public class ServiceBase : ComponentModel.Component
    {
        public string ServiceName { get; set; }

        protected virtual void OnStart(string[] args)
        {
        }

        protected virtual void OnStop()
        {
        }

        /// <summary>Starts the services and serves them until the process ends, as the service control manager does.</summary>
        public static void Run(ServiceBase[] services)
        {
            foreach (ServiceBase service in services)
            {
                service.OnStart(new string[0]);
                ServiceController.SetState(service.ServiceName, ServiceControllerStatus.Running);
            }
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                foreach (ServiceBase service in services)
                {
                    service.OnStop();
                    ServiceController.SetState(service.ServiceName, ServiceControllerStatus.Stopped);
                }
            };
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Run(ServiceBase service)
        {
            Run(new[] { service });
        }
    }
}
