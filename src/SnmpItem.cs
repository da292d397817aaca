namespace GalmeVel
{
    /// <summary>
    /// One item read by an SNMP task.
    /// </summary>
    class SnmpItem
    {
    }
}
