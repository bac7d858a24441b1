using System;
using System.Runtime.CompilerServices;

namespace GarviNix.Utility
{
    /// <summary>
    /// Forces the static constructor of each per-AI provider class to run,
    /// which is what registers that provider with <see cref="AiAssistantPathScanner"/>.
    /// </summary>
    public static class AiAssistantProviderBootstrapper
    {
        public static void RegisterAll()
        {
            try
            {
                // RunClassConstructor runs each static constructor at most once, so calling
                // RegisterAll again does not register a provider twice. A constructor that throws
                // skips the ones listed after it.
                RuntimeHelpers.RunClassConstructor(typeof(ClaudePathProvider).TypeHandle);
                RuntimeHelpers.RunClassConstructor(typeof(CursorPathProvider).TypeHandle);
                RuntimeHelpers.RunClassConstructor(typeof(ClinePathProvider).TypeHandle);
                RuntimeHelpers.RunClassConstructor(typeof(CodexPathProvider).TypeHandle);
            }
            catch (Exception ex)
            {
                IDLogger.WriteTrace("AiAssistantProviderBootstrapper.RegisterAll exception: " + ex);
            }
        }
    }
}
