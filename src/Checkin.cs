using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GalmeVel
{
    /// <summary>
    /// Property names are the JSON keys, so renaming one changes what the server receives.
    /// </summary>
    class Checkin
    {
        public string name { get; set; }
        public string agent_version { get; set; }
        public string os_version { get; set; }
        public string os_name { get; set; }
        public string os_build { get; set; }
        public string ipv4_address { get; set; }
        public string uptime { get; set; }
        public string ram { get; set; }
        public string free_ram { get; set; }
        public string cpu { get; set; }
        public string load_average { get; set; }
        public string username { get; set; }
        public string hw_serial_number { get; set; }
        public string hw_model { get; set; }
        public string hw_manufacturer { get; set; }
        public string primary_drive { get; set; }
        /// <summary>
        /// Drive size and free space are held as long because byte counts of large drives overflow
        /// int.
        /// </summary>
        public long primary_drive_size { get; set; }
        public long primary_drive_free_space { get; set; }
        public float primary_drive_avg_queue_length { get; set; }
        public string os_install_date { get; set; }
        public string agent_type { get; set; }
        public bool get_jobs { get; set; }
        /// <summary>
        /// When no jobs have run, this stays null unless something assigns it.
        /// </summary>
        public ObservableCollection<taskResult> job_results { get; set; }
        public string screenconnect_image_path { get; set; }
        public string splashtop_uuid { get; set; }
        public string bios_version { get; set; }
    }
    /// <summary>
    /// Fields the reply leaves out keep their defaults: null, zero or false.
    /// </summary>
    public class CheckinResponse
    {

        /// <summary>
        /// success is text here but a number in Config, so the two are not interchangeable.
        /// </summary>
        public string success { get; set; }
        public string message { get; set; }
        public List<Jobs> jobs { get; set; }
        public string screenconnect_instance_id { get; set; }
        /// <summary>
        /// A missing interval reads as zero, so callers must not wait on it unchecked.
        /// </summary>
        public int checkin_interval { get; set; }
        public bool log_events { get; set; }
        public bool tray_icon { get; set; }
        public bool geo_location { get; set; }
    }

    public class Jobs
    {
        public int id { get; set; }
        public string processed { get; set; }
        public string received { get; set; }
        public string result { get; set; }
        public string type { get; set; }
        public string arguments { get; set; }
    }
}
