using System;

namespace AgentDynamicSetup
{
    static class Wow
    {
        public static bool Is64BitOS()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
