/*
 * Declares a serializable exception with no state of its own; each constructor passes its
 * arguments to Exception unchanged.
 */
using System;
namespace RemoteManagement.Channels
{
    [Serializable]
    class EmptyBackupsetOrSchedulerException : Exception
    {
        public EmptyBackupsetOrSchedulerException() { }
        public EmptyBackupsetOrSchedulerException(string message) : base(message) { }
        public EmptyBackupsetOrSchedulerException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Used when deserializing; the base class restores the message and inner exception.
        /// </summary>
        protected EmptyBackupsetOrSchedulerException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
