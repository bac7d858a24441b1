/*
 * Lists the process roles; Unknown is first, so it is the default value.
 */
namespace GarviNix.Connect
{
    public enum ProcessRole
    {
        Unknown,
        UI,
        Background,
        Service,
        Tray
    }
}
