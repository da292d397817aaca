namespace GalmeVel
{
    public class Data
    {
        /// <summary>
        /// Left null when the JSON has no services entry.
        /// </summary>
        public Services services { get; set; }
    }
}
