using System;

namespace GarviNix.Service
{
    public static class ServiceInterface
    {
    }
}
