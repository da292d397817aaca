using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

namespace GalmeVel
{
    /// <summary>
    /// The agent's Windows service, registered as GalmeVel.
    /// </summary>
    class AgentService : ServiceBase
    {
        private EventLog eventLog1;

        public AgentService()
        {
            ServiceName = "GalmeVel";
            eventLog1 = new EventLog();
            if (!EventLog.SourceExists("GalmeVel"))
            {
                EventLog.CreateEventSource("GalmeVel", "Application");
            }
            eventLog1.Source = "GalmeVel";
            eventLog1.Log = "Application";
        }

        protected override void OnStart(string[] args)
        {
            // A service's working folder is System32, so the database lives beside the program.
            DBConfig config = new DBConfig();
            config.setEventLog(eventLog1);
            config.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalmeVel.db"));
        }
    }
}
