using System;

namespace GarviNix.Network
{
    public static class ConnectionManager
    {
    }

    public class ConnectionResult
    {
    }
}
