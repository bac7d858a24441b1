using System;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// Enum which will hold the type of Enumeration.
    /// MFT indicates the Enumeration will be done on the whole disk where the directory is placed.
    /// FINDFIRST_AND_FINDNEXT indicates the directory will be enumerated using the WIN32 APIs.
    /// NORMAL indicates the the user does not have access to the root drive and the drive will be
    /// enumerated using .NET directory based IO
    /// </summary>
    public enum EnumerationType
    {
        /// <summary>
        /// Values follow declaration order: 0, 1, 2. A default field is MFT, and stored integers
        /// depend on this order.
        /// </summary>
        MFT,
        FINDFIRST_AND_FINDNEXT,
        NORMAL
    }

    /// <summary>
    /// Enum which will hold the type of Enumeration during delete, which indicates with itemType folder
    /// that whether the folder should be deleted completely, its subdirectories should only be deleted,
    /// or its files should be deleted, but not its subdirectories.
    /// </summary>
    public enum DeleteRequestType
    {
        /// <summary>
        /// The default is Normal (0); reordering the members changes any stored integer value.
        /// </summary>
        Normal,
        Files,
        Full
    }

}
