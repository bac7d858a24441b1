/*
 * Process-wide static store for the current user's credentials, identifiers, profile name and
 * application paths. It also keeps a registry of running operations keyed by OperationType, whose
 * cancellation sources can be triggered one at a time or all together. The static constructor
 * fills AppPath, ExePath and ProfileName once, when the class is first used.
 */
using GarviNix.AppResource;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GarviNix.Utility;
using Client.ClientEVSOperations;

namespace BriveDor.ViewModels.Utility
{
   internal static class CurrentUserData
    {
       public static string Username { get; set;}
       public static string Password { get; set;}
       public static string PrivateKey { get; set; }
       public static string AppPath { get; set; }
       public static string ExePath { get; set; }
        public static string ProfileName { get; set; }
        public static int APPID { get; set; }

        public static bool IsRsyncUser { get; set; }

        public static string DeviceId { get; set; }

        public static bool IsDedupUser { get; set; }
        /// <summary>
        /// Holds at most one ExecuteThread per operation type.
        /// </summary>
        static ConcurrentDictionary<OperationType, ExecuteThread> dictOperations = new ConcurrentDictionary<OperationType, ExecuteThread>();
       static readonly object _lock = new object();

       /// <summary>
       /// Field initialisers run before this body. BriveDorElmeRa must be assigned before
       /// GetAppDataPath runs, because that method reads it.
       /// </summary>
       static CurrentUserData()
        {
            string temp = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            BriveDorElmeRa = temp;
            AppPath = GetAppDataPath();
            ExePath = AppDomain.CurrentDomain.BaseDirectory;
            ProfileName = Util.GetCurrentProfilename();
        }
      
      /// <summary>
      /// Overwrites any thread already registered for the key without cancelling it.
      /// </summary>
      public static void SetDictionary(OperationType key, ExecuteThread value)
      {
          if (dictOperations.ContainsKey(key))
          {
              dictOperations[key] = value;
              return;
          }
          dictOperations.TryAdd(key, value);
      }

       /// <summary>
       /// Returns null when no thread is registered for the key.
       /// </summary>
       public static ExecuteThread GetDictionary(OperationType key)
      {
          ExecuteThread value = null;
          if (dictOperations.ContainsKey(key))
          {
              value = dictOperations[key];
          }
          return value;
      }

      public static void CancelOperation(OperationType op)
      {
          // Does nothing when no entry exists for the operation.
          GetDictionary(op)?.CancelSource.Cancel();

      }

      /// <summary>
      /// Cancelled entries stay in the dictionary. Nothing here removes them.
      /// </summary>
      public static void CancelAllOperations()
      {
          foreach (var item in dictOperations)
          {
            item.Value.CancelSource.Cancel();
          }
      }

      static string BriveDorElmeRa = string.Empty;
      public static string LocalBackupDestinationDrive { get; internal set; }

      /// <summary>
      /// When the OS major version is above 5, returns the common application data folder joined
      /// with the resource folder name plus a trailing backslash. Otherwise it returns the
      /// executable's base directory plus a backslash. Any exception gives an empty string.
      /// </summary>
      private static string GetAppDataPath()
      {
          string datapath = "";
          try
          {
              if( Environment.OSVersion.Version.Major > 5)
              {
                  datapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + BriveDorElmeRa + "\\";
              }
              else
              {
                  datapath = AppDomain.CurrentDomain.BaseDirectory + "\\";
              }
              return datapath;
          }
          catch
          {
              return "";
          }
      }
    }
}
