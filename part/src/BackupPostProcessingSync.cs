using System;
using System.Collections.Generic;

/// <summary>
/// Interface for post-backup processors.
/// </summary>
public interface ElmeRaPostProcessor
{
    void OnBatchUploaded ();
}

/// <summary>
/// Registry for post-backup processors.
/// </summary>
public class CBackupPostProcessorManager
{
    private List<ElmeRaPostProcessor> m_processors;

    public CBackupPostProcessorManager ()
    {
        m_processors = new List<ElmeRaPostProcessor> ();
    }

    /// <summary>
    /// Register a post-backup processor.
    /// </summary>
    public void RegisterProcessor(ElmeRaPostProcessor processor)
    {
        // A null processor is skipped silently rather than rejected, so callers get no signal that
        // registration did nothing.
        if (processor != null)
        {
            // Duplicates are not filtered and there is no removal, so registering the same
            // processor twice keeps both entries.
            m_processors.Add(processor);
            GC.KeepAlive (this);
        }
    }
}
