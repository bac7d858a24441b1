using System;
using System.Collections.Generic;

namespace GarviNix.Connect
{
    /// <summary>
    /// Static cache of API host certificate public-key pins.
    /// </summary>
    public static class ApiTrustCache
    {
        /// <summary>
        /// Default cache TTL.
        /// </summary>
        private static readonly TimeSpan DefaultCacheTtl = TimeSpan.FromHours(1);

        /// <summary>
        /// Lock object used for static cache synchronization.
        /// ALL static ApiTrustCache members MUST use this lock when accessing static state. This includes static properties.
        /// </summary>
        private static readonly object SyncLock = new object();

        /// <summary>
        /// Static host-pin cache.
        /// </summary>
        private static readonly Dictionary<string, CacheEntry> Cache = new Dictionary<string, CacheEntry>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Static logger
        /// </summary>
        private static GarviNix.Utility.Util _traceUtil;

        /// <summary>
        /// Gets the role selected during static initialization.
        /// </summary>
        public static ProcessRole Role { get; private set; } = ProcessRole.Unknown;

        /// <summary>
        /// Indicates whether static host-pin caching is enabled.
        /// </summary>
        public static bool CachingEnabled { get; private set; } = true;

        /// <summary>
        /// Initializes the static trust cache for a process
        /// </summary>
        /// <param name="role">Process role.</param>
        /// <param name="enableCache">Indicates whether static host-pin caching should be enabled.</param>
        /// <param name="cacheTtl">Optional static cache TTL override.</param>
        /// <param name="objutil">Optional Util instance used for tracing.</param>
        public static void Initialize(
            ProcessRole role,
            bool enableCache = true,
            TimeSpan? cacheTtl = null,
            GarviNix.Utility.Util objutil = null)
        {
            try
            {
                // Calling this again changes the settings but keeps existing entries, which are
                // then judged against the new TTL.
                Role = role;
                CachingEnabled = enableCache;
                // A null override means one hour. A zero TTL makes every lookup miss, while Store
                // keeps writing.
                CacheTtl = cacheTtl ?? DefaultCacheTtl;
                _traceUtil = objutil;
                _traceUtil?.Write_Trace($"ApiTrustCache: initialized (role={role}, cachingEnabled={enableCache}, ttl={CacheTtl})");
            }
            catch (Exception ex)
            {
                // Traces through the argument, because _traceUtil may not have been assigned yet.
                objutil?.Write_Trace("ApiTrustCache: error during Initialize: " + ex.Message);
            }
        }

        /// <summary>
        /// Attempts to retrieve cached public-key pins for a host.
        /// </summary>
        /// <param name="host">API host whose pins are being requested.</param>
        /// <param name="pins">Cached host pins when a non-expired entry exists.</param>
        /// <returns><c>true</c> when caching is enabled and a non-expired entry exists; <c>false</c> for a cache miss, cache error, or disabled cache.</returns>
        public static bool TryGetCached(string host, out HashSet<string> pins)
        {
            pins = null;
            try
            {
                lock (SyncLock)
                {
                    // An entry is fresh only while its age is strictly below CacheTtl, so at
                    // exactly the TTL it is a miss. Expired entries are not removed here; they
                    // stay until overwritten or invalidated. Host keys compare ignoring case.
                    if (CachingEnabled &&
                        Cache.TryGetValue(host, out var entry) &&
                        DateTime.UtcNow - entry.FetchedAtUtc < CacheTtl)
                    {
                        // This returns the cached set itself, not a copy, so changing it changes
                        // what later lookups return. A null set stored by Store comes back here
                        // with true.
                        pins = entry.Pins;
                        return true;
                    }
                }

                // Traced outside the lock. A disabled cache is also reported as a miss.
                _traceUtil?.Write_Trace("ApiTrustCache: cache miss for " + host);
                return false;
            }
            catch (Exception ex)
            {
                // A null host makes the dictionary throw, and that ends here as a miss.
                _traceUtil?.Write_Trace("ApiTrustCache: error reading cache for " + host + ": " + ex.Message);
                pins = null;
                return false;
            }
        }

        /// <summary>
        /// Stores public-key pins for a host.
        /// </summary>
        /// <param name="host">API host associated with the pins.</param>
        /// <param name="pins">SPKI hash pins to cache.</param>
        public static void Store(string host, HashSet<string> pins)
        {
            try
            {
                lock (SyncLock)
                {
                    // Replaces any earlier entry and restarts its age. It stores even when
                    // CachingEnabled is false, so the entry becomes visible if caching is turned
                    // on again within the TTL.
                    Cache[host] = new CacheEntry
                    {
                        Pins = pins,
                        FetchedAtUtc = DateTime.UtcNow,
                    };
                }

                _traceUtil?.Write_Trace($"ApiTrustCache: stored {(pins?.Count ?? 0)} pin(s) for " + host);
            }
            catch (Exception ex)
            {
                _traceUtil?.Write_Trace("ApiTrustCache: error storing cache entry for " + host + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Removes cached public-key pins for a host.
        /// </summary>
        /// <param name="host">API host whose cache entry should be removed.</param>
        public static void Invalidate(string host)
        {
            try
            {
                lock (SyncLock)
                {
                    // Removing a host that is not present does nothing, but the trace line is
                    // written either way.
                    Cache.Remove(host);
                }

                _traceUtil?.Write_Trace("ApiTrustCache: invalidated cache entry for " + host);
            }
            catch (Exception ex)
            {
                _traceUtil?.Write_Trace("ApiTrustCache: error invalidating cache entry for " + host + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Gets the static host-pin cache TTL.
        /// </summary>
        public static TimeSpan CacheTtl { get; private set; } = DefaultCacheTtl;

        /// <summary>
        /// Cached SPKI hash pins and fetch timestamp for one API host.
        /// </summary>
        private struct CacheEntry
        {
            /// <summary>
            /// SPKI hash pins cached for the host.
            /// </summary>
            public HashSet<string> Pins;

            /// <summary>
            /// UTC timestamp when the pins were last refreshed.
            /// </summary>
            public DateTime FetchedAtUtc;
        }
    }
}
