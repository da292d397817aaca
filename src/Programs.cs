namespace GalmeVel
{
    /// <summary>
    /// One installed program as reported in a task result.
    /// </summary>
    class Programs
    {
    }
}
