namespace GalmeVel
{
    class Config
    {
        public string url { get; set; }
        public string uuid { get; set; }
        public string version { get; set; }
        public string id { get; set; }
        /// <summary>
        /// A number here, unlike the text success in CheckinResponse.
        /// </summary>
        public int success { get; set; }
        public string message { get; set; }
        public string proxy_address { get; set; }
    }
}
