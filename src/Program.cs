/*
 * Defines the data shapes a Windows service agent works with: request classes that carry task
 * parameters (shell commands, processes, services, PowerShell scripts, SNMP queries, ping scans,
 * update installs, HTTP calls) and record classes for collected results. taskResult gathers status
 * fields and many result lists or objects into one container, so a single type can report the
 * outcome of many kinds of task. TerminalSessionData is a small terminal-session record. Main
 * hands an AgentService instance to the Windows Service Control Manager.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using WUApiLib;
using TerminalServicesManager;


namespace GalmeVel
{

    // Generic results class json
    class taskResult
    {
        /// <summary>
        /// Status fields shared by all outcomes. The typed members below are reference types, so
        /// they stay null unless some code assigns them.
        /// </summary>
        public bool success { get; set; }
        public string message { get; set; }
        public int id { get; set; }

        public List<Services> services { get; set; }
        public List<Programs> programs { get; set; }
        public List<Processes> processes { get; set; }
        
        public taskGetSoftwareUpdates software_updates { get; set; }
        public taskInstalledSoftwareUpdates installed_software_updates { get; set; }

        public List<antiVirus> anti_virus { get; set; }

        public List<taskPingResult> ping_results { get; set; }
        public List<SnmpItem> snmp_items { get; set; }
  
        public List<taskNetworkInterface> network_interfaces { get; set; }
        public List<taskStorageDevice> storage_devices { get; set; }
        public List<taskConnectedUsers> connected_users { get; set; }

        
        public taskWebrootStatus webroot_status { get; set; }
        /// <summary>
        /// This second antivirus status reuses the taskWebrootStatus shape, so both statuses carry
        /// exactly the same set of fields.
        /// </summary>
        public taskWebrootStatus bitdefender_status { get; set; }
        public List<taskListeningPorts> listening_ports { get; set; }
        public List<taskNetworkConnections> network_connections { get; set; }
        public List<taskEventLog> event_logs { get; set; }
        public taskLocationInformation location { get; set; }
        public taskBatteryInformation battery { get; set; }
        public List<taskUser> local_users { get; set; }
        public List<taskGroup> local_groups { get; set; }
        public List<taskGpu> gpus { get; set; }
        public List<taskAzureADJoin> azure_ad_join { get; set; }
        public List<taskSensor> sensors { get; set; }
        public taskHttpResponse http_response { get; set; }

   
    }
    //json tasks

    class taskDataArray
    {
        public string value { get; set; }
        public string type { get; set; }
        public string data_type { get; set; }
    }
    class taskExecuteCommand
    {
        public string command { get; set; }
    }
    class taskExecuteProcess
    {
        public string file_name { get; set; }
        public string folder { get; set; }
        public string arguments { get; set; }
        public string mode { get; set; }
    }
    class taskServiceCommand
    {
        public string service_name { get; set; }
        public int timeout { get; set; }
    }

    class taskRunPowershellString
    {
        public string script { get; set; }
        /// <summary>
        /// Parameter values are plain strings, so numbers, booleans or other typed values must be
        /// passed as text.
        /// </summary>
        public List<powershellParameters> parameters { get; set; }
    }
    public class powershellParameters
    {
        public string name { get; set; }
        public string value { get; set; }
    }
    /// <summary>
    /// A walk takes one root oid plus a timeout. taskSnmpGetItems below takes a list of oids and
    /// has no timeout field.
    /// </summary>
    public class taskSnmpWalk
    {
        public string ip_address { get; set; }
        public int port { get; set; }
        public string community { get; set; }
        public string oid { get; set; }
        public int timeout { get; set; }
        public string version { get; set; }
    }
    public class taskSnmpGetItems
    {
        public string ip_address { get; set; }
        public int port { get; set; }
        public string community { get; set; }
        public List<string> oids { get; set; }
        /// <summary>
        /// The SNMP version is a free-form string here, not an enum or number, so no valid range is
        /// enforced by this type.
        /// </summary>
        public string version { get; set; }
    }
    public class taskGetSoftwareUpdates
    {
        public bool has_updates { get; set; }
        public List<updateItem> items { get; set; }

    }
    public class taskInstalledSoftwareUpdates
    {
        public string message { get; set; }
        public bool success { get; set; }
        public bool requires_reboot { get; set; }
        /// <summary>
        /// Holds the Windows Update Agent API's OperationResultCode enum value directly, so this
        /// record depends on the WUApiLib interop types.
        /// </summary>
        public OperationResultCode result_code { get; set; }

    }

    public class taskInstallSoftwareUpdates
    {
        /// <summary>
        /// Category names and excluded patches are wrapped in small objects rather than kept as
        /// plain strings, so input must be a list of objects that each carry a name member.
        /// </summary>
        public List<allowedCategoriesParameters> allowed_categories { get; set; }
        public List<excludedKBsParameters> excluded_patches { get; set; }
    }

    public class allowedCategoriesParameters
    {
        public string name { get; set; }
    }

    public class excludedKBsParameters
    {
        public string name { get; set; }
    }

   
    public class taskPing
    {
        public List<string> ip_addresses { get; set; }
        public bool agent_install { get; set; }
        public string install_username { get; set; }
        public string install_password { get; set; }
        public taskScanOptions scan_options { get; set; }

    }
    public class taskScanOptions
    {
        /// <summary>
        /// A public field rather than a property, as in several classes below; a serializer that
        /// reads only properties would leave these values out.
        /// </summary>
        public bool passive;
    }

    public class taskPingResult
    {
        public string ip_address;
        public bool response;
        public string dns_name;
        /// <summary>
        /// Stored as long rather than int, with no unit fixed by this type.
        /// </summary>
        public long round_trip_time;
        public string message;
        public string mac_address;
        public List<taskPorts> ports { get; set; }
    }
    public class taskPorts
    {
        /// <summary>
        /// Only version is a field here; the other members are properties, which matters for
        /// serializers that handle the two differently.
        /// </summary>
        public string version;
        public bool response { get; set; }
        public string result { get; set; }
        public int port { get; set; }
        public string protocol { get; set; }
        public string application { get; set; }
    }
    public class taskWebrootStatus
    {
        /// <summary>
        /// Only found and service_running are booleans; every other status value is kept as a
        /// string, so callers must parse counts or flags themselves.
        /// </summary>
        public bool found;
        public string sku;
        public bool service_running;
        public string instance_mid;
        public string device_mid;
        public string active_scans;
        public string active_threats;
        public string attention_required;
        public string currently_cleaning;
        public string days_memaining;
        public string infected;
        public string last_scan;
        public string managed;
        public string protection_enabled;
        public string version;

    }
    public class taskKillProcess
    {
        public int pid { get; set; }
    }
    public class taskLogoutUser
    {
        public int session_id { get; set; }
    }
    public class taskNetworkInterface
    {
        public string name;
        /// <summary>
        /// Speeds and byte counters use long because int tops out at 2,147,483,647, and 3 GB of
        /// traffic would already exceed that.
        /// </summary>
        public long speed;
        public string mac_address;
        public bool link;
        public string type;
        public long bytes_sent;
        public long bytes_received;
        public List<string> ip_addresses { get; set; }
        public List<string> dns_addresses { get; set; }
        public List<string> dhcp_addresses { get; set; }
        public List<string> gateway_addresses { get; set; }
        /// <summary>
        /// Pairs each address with its subnet, alongside the flat ip_addresses list, which carries
        /// no subnet.
        /// </summary>
        public List<taskIpInfo> ip_info { get; set; }
    }

    public class taskIpInfo
    {
        public string ip_address;
        public string subnet;
    }

    public class taskStorageDevice
    {
        public string device;
        public string mount_point;
        public string file_system;
        public string options;
        /// <summary>
        /// Size and free space are strings, so no numeric unit or range is enforced here.
        /// </summary>
        public string size;
        public string free;
    }

    public class taskConnectedUsers
    {
        /// <summary>
        /// Kept as a string, while taskLogoutUser.session_id is an int, so a value read here must
        /// be parsed before it can be sent back to log that session out.
        /// </summary>
        public string session_id;
        public string username;
        public bool active;
        public string domain;
        public string console;
        public string client_name;
        public string ip_address;
    }
    public class taskListeningPorts
    {
        public string protocol;
        public int port;
    }
    
    public class taskNetworkConnections
    {
        public string protocol;
        public int local_port;
        public int remote_port;
        public string local_ip;
        public string remote_ip;
    }

    public class taskEventLog
    {
        public string log;
        public string source;
        /// <summary>
        /// Mixed widths: instance_id is 64-bit, category_number 16-bit and event_id a plain int, so
        /// each value must fit its own range.
        /// </summary>
        public DateTime date_generated;
        public Int64 instance_id;
        public int event_id;
        public string message;
        public Int16 category_number;
        public string entry_type;
    }

    public class taskCpuInformation
    {
        public string cpu_name;
        /// <summary>
        /// Three separate counts (cpus, cores, logical_cpus), each stored as an int.
        /// </summary>
        public int cpus;
        public int cores;
        public int logical_cpus;            
    }

    public class taskLocationInformation
    {
        public string latitude;
        public string longitude;
    }

    public class taskBatteryInformation
    {
        public string charge_status;
        public string full_lifetime;
        public string percentage;
        public string life_remaining;
        public string power_status;
    }

    public class taskUser
    {
        public string name;
        public string full_name;
        public bool enabled;
        public string sid;
        public string description;
        public List<taskGroup> group_members { get; set; }
    }

    public class taskGroup
    {
        public string name;
        public string sid;
        public string description;
    }

    public class taskGpu
    {
        public string name;
        public string ram;
        public string device_id;
        public string gpu;
        public string driver_version;
        public string display_driver;
    }

    public class taskSensor
    {
        public string name;
        public string hardware_type;
        public string type;
        public string value;

    }

    public class taskAzureADJoin
    {
        public string email_address;
        public string tenant_name;
        public string tenant_id;
        public string mdm_url;
        public string user_sync_url;
        /// <summary>
        /// Nullable, so a missing join type stays null instead of reading as 0.
        /// </summary>
        public int? join_type;
    }

    public class configuration
    {
        public int id { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }

    //bios information
    public class biosInfo
    {
        /// <summary>
        /// Both values are strings, so the serial number is kept exactly as text.
        /// </summary>
        public string bios_version { get; set; }
        public string serial_number { get; set; }
    }

    public class taskHttpRequest
    {
        public string method { get; set; }
        public string payload { get; set; }
        public string url { get; set; }
        public string content_type { get; set; }
        /// <summary>
        /// The certificate check is chosen per request by this flag, not by any setting shown in
        /// this type.
        /// </summary>
        public bool skip_cert_validation { get; set; }
    }

    public class taskHttpResponse
    {
        public string content { get; set; }
        /// <summary>
        /// The status code and headers are held as strings, so headers come back as a single block
        /// of text.
        /// </summary>
        public string status_code { get; set; }
        public string headers { get; set; }
    }

    public class updateItem
    {
        public string name { get; set; }
        public string update_id { get; set; }
        public string severity { get; set; }
        public string type { get; set; }
        /// <summary>
        /// A single string rather than a list of KB article ids.
        /// </summary>
        public string kb_article_ids { get; set; }
        public bool is_installed { get; set; }
        public bool is_beta { get; set; }
        public bool is_downloaded { get; set; }
        public bool is_hidden { get; set; }

    }


    public class TerminalSessionData
    {
        public int SessionId;
        public WTS_CONNECTSTATE_CLASS ConnectionState;
        public string StationName;
        
        /// <summary>
        /// Copies the three values without checking them; stationName may be null.
        /// </summary>
        public TerminalSessionData(int sessionId, WTS_CONNECTSTATE_CLASS connState, string stationName)
        {
            this.SessionId = sessionId;
            this.ConnectionState = connState;
            this.StationName = stationName;
        }

        public override string ToString()
        {
            // An enum formats as its member name, so session 2 on station Console prints as "2
            // <state name> Console".
            return String.Format("{0} {1} {2}", this.SessionId, this.ConnectionState, this.StationName);
        }
    }

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // The array form lets ServiceBase.Run host several services in one process; only
            // AgentService is hosted here.
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new AgentService()
            };
            // Blocks until the hosted services stop. Run outside the Service Control Manager, for
            // example as a plain console program, AgentService is not started.
            ServiceBase.Run(ServicesToRun);

        }


    }
}
