/*
 * Describes one file-enumeration request for a backup set: who asked, for which profile, whether
 * mapped drives are included, what changed and where the request came from. The backup set, user
 * and profile names are fixed by the constructor, while the other members stay writable
 * afterwards. Two requests are equal whenever their backup set names match, regardless of every
 * other member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviNix.Utility;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// backupset name
    /// user name
    /// profile name
    /// is mapped drive enumeration
    /// </summary>
    public class FileEnumRequest : IEquatable<FileEnumRequest>
    {
        public string BackupSetName { get; private set; }

        public string UserName { get; private set; }

        public string ProfileName { get; private set; }

        public bool IsMappedDriveEnumeration { get; set; }

        public BackupSetChangeType BkpSetChangeType { get; set; }

        public List<string> ListItemsChanged { get; set; }

        public bool IsCDPRequest { get; set; }

        /// <summary>
        /// <c>PermissionDeniedFolders</c> This variable store list of all 
        /// folders whose data should be hide from user, like windows folder
        /// Applicaiton Data etc.
        /// </summary> 
        public HashSet<string> PermissionDeniedFolders { get; set; }

        public EnumRequestSource EnumerationRequestSource { get; set; }

        /// <summary>
        /// The CDP flag defaults to false and the source to EnumRequestSource.Others; the
        /// changed-items list is stored as passed, and PermissionDeniedFolders stays null until a
        /// caller assigns it.
        /// </summary>
        public FileEnumRequest(string backupSetName, string userName, string profileName,
                                bool isMappedDriveEnumeration, BackupSetChangeType bkpSetChangeType, 
                                List<string> listItemsChanged, bool isCDPRequest = false, EnumRequestSource enumRequestSource = EnumRequestSource.Others)
        {
            this.BackupSetName = backupSetName;
            this.UserName = userName;
            this.ProfileName = profileName;
            this.IsMappedDriveEnumeration = isMappedDriveEnumeration;
            this.BkpSetChangeType = bkpSetChangeType;
            this.ListItemsChanged = listItemsChanged;
            this.IsCDPRequest = isCDPRequest;
            this.EnumerationRequestSource = enumRequestSource;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Reference shortcut: the very same instance is always equal.
            if (this == obj)
                return true;
            // Runtime types must match exactly, so a derived instance never equals a base one.
            if (obj.GetType() != this.GetType())
                return false;

            return Equals(obj as FileEnumRequest);
        }

        public bool Equals(FileEnumRequest other)
        {
            if (other == null)
                return false;

            // Backup set name alone decides equality, compared case-sensitively; two requests for
            // set "Daily" from different users are equal.
            return (this.BackupSetName == other.BackupSetName);
        }
    }
}
