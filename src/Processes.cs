namespace GalmeVel
{
    /// <summary>
    /// Holds details of one running process; values are only stored, never computed here.
    /// </summary>
    class Processes
    {
        public string name { get; set; }
        public int pid { get; set; }
        public System.TimeSpan cpu_time { get; set; }
        public long physical_ram { get; set; }
        public long peak_ram { get; set; }
        public string file_name { get; set; }
    }
}
