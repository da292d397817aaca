namespace GalmeVel
{
    /// <summary>
    /// One antivirus product as reported in a check-in; every field is carried as text.
    /// </summary>
    class antiVirus
    {
        public string name { get; set; }
        public string guid { get; set; }
        public string exe { get; set; }
        public string status { get; set; }
    }
}
