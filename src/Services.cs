namespace GalmeVel
{
    /// <summary>
    /// The services entry of the JSON exchanged with the server.
    /// </summary>
    public class Services
    {
    }
}
