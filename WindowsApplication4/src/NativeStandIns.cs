// ExchangeHelperForm's P/Invokes (ExchangeAPI64.dll, ExchangeRestore64.dll, kernel32.dll) can't be loaded under
// Mono. Built without WIN32_NATIVE (as here), ExchangeHelperForm leaves them out and its calls reach the same
// entry points in the managed stand-ins (stubs/ExchangeStandIn, stubs/Kernel32StandIn).
#if !WIN32_NATIVE
global using static ExchangeStandIn.ExchangeApi;
global using static Kernel32StandIn.Kernel32;
#endif
