using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using TerminalServicesManager;
using Xunit;

namespace GalmeVel.Tests
{
    public class AgentTests
    {
        static AgentTests()
        {
            // Mono picks where EventLog writes when the first EventLog is made.
            string folder = Path.Combine(Path.GetTempPath(), "galmevel-eventlog-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
        }

        static string[] Messages(EventLog log, string source)
        {
            return new EventLog(log.Log).Entries.Cast<EventLogEntry>()
                .Where(e => e.Source == source).Select(e => e.Message).ToArray();
        }

        static DBConfig Load(out EventLog log, out string path)
        {
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            EventLog.CreateEventSource(name, name);
            log = new EventLog(name) { Source = name };
            path = Path.Combine(Path.GetTempPath(), name + ".db");
            DBConfig config = new DBConfig();
            config.setEventLog(log);
            config.Load(path);
            return config;
        }

        [Fact]
        public void NewFileIsInstalledAndUpgradedOnce()
        {
            DBConfig config = Load(out EventLog log, out string path);

            Assert.Equal("2", config.getConfig("database_version"));
            Assert.Equal("0", config.getConfig("tray_display_hostname"));
            Assert.Equal("0", config.getConfig("tray_display_ip_address"));
            Assert.True(config.TableExists("tasks"));
            Assert.True(config.TableExists("session_tasks"));
            string[] first = Messages(log, log.Source);
            Assert.Equal(new[] { "Installing Database", "Database Installed", "Database Version: 1",
                "Database Upgrade Required. Current: 1 To: 2", "Installing Database: 2", "Upgrade Complete: 2" }, first);

            DBConfig again = new DBConfig();
            again.setEventLog(log);
            again.Load(path);
            Assert.Equal("2", again.getConfig("database_version"));
            Assert.Equal(first.Concat(new[] { "Database Version: 2" }), Messages(log, log.Source));
        }

        [Fact]
        public void SetConfigUpdatesOnlyKnownNames()
        {
            DBConfig config = Load(out EventLog log, out string path);

            config.setConfig("tray_display_hostname", "1");
            Assert.Equal("1", config.getConfig("tray_display_hostname"));

            config.setConfig("no_such_option", "1");
            Assert.Equal("", config.getConfig("no_such_option"));
        }

        [Fact]
        public void FailedUpgradeIsLoggedAndLeavesVersion()
        {
            // Version 1 with the tasks table already there: UpgradeDatabase_2 cannot create it.
            DBConfig config = Load(out EventLog log, out string path);
            config.setConfig("database_version", "1");

            DBConfig again = new DBConfig();
            again.setEventLog(log);
            Assert.Throws<TargetInvocationException>(() => again.Load(path));

            Assert.Equal("1", again.getConfig("database_version"));
            Assert.StartsWith("Upgrade Error: ", Messages(log, log.Source).Last());
        }

        [Fact]
        public void ServiceStartInstallsDatabaseBesideProgram()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalmeVel.db");
            File.Delete(path);
            ServiceBase service = new AgentService();

            typeof(ServiceBase).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(service, new object[] { new string[0] });

            EventLog log = new EventLog("Application") { Source = "GalmeVel" };
            string[] messages = Messages(log, "GalmeVel");
            Assert.Equal("Installing Database", messages.First());
            Assert.Equal("Upgrade Complete: 2", messages.Last());
            DBConfig config = new DBConfig();
            config.setEventLog(log);
            config.Load(path);
            Assert.Equal("2", config.getConfig("database_version"));
            Assert.True(config.TableExists("tasks"));
            Assert.True(config.TableExists("session_tasks"));
        }

        [Fact]
        public void TerminalSessionDataJoinsIdStateAndStation()
        {
            Assert.Equal("1 WTSActive Console", new TerminalSessionData(1, WTS_CONNECTSTATE_CLASS.WTSActive, "Console").ToString());
            Assert.Equal("2 42 ", new TerminalSessionData(2, (WTS_CONNECTSTATE_CLASS)42, null).ToString());
        }
    }
}
