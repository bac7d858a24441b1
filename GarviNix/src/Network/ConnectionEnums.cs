namespace GarviNix.Network
{
    public enum ConnectionMode
    {
        Temporary,
        Persistent
    }

    public enum NetConnectionStatus
    {
        Disconnected,
        Connected
    }
}
