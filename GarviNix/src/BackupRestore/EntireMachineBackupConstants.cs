/*
 * Holds the result codes for creating a backup location, the kind of an entire-machine backup, and
 * whether an enumeration finished. These are data types only, with no behaviour.
 */
namespace GarviNix.BackupRestore
{
  public  enum BucketCreationError
    {
        /// <summary>
        /// Members take implicit values counting up from 0, so a default or unset value reads as
        /// NickNameAlreadyExist.
        /// </summary>
        NickNameAlreadyExist,
        EncVerificationFailed,
        UnreachableNetwork,
        UnkownError,
        None,
        // The cloud's other answers to a backup location's creation, adoption or renaming
        // (BucketManagement), and the names the adopt screens test them under.
        SUCCESS,
        COMPUTER_LIMIT_EXCEED,
        SERVER_MAINTENANCE,
        Failed,
        CustomError,
        /// <summary>
        /// An alias has the same number as its target (Success and SUCCESS are both 5), so the two
        /// compare equal. Enum.ToString may print either name for that value.
        /// </summary>
        Success = SUCCESS,
        NAME_ALREADY_EXISTS = NickNameAlreadyExist,
        InvalidData = NickNameAlreadyExist,
        UploadError = NickNameAlreadyExist,
        ENC_VERIF_FAILED = EncVerificationFailed,
        EncryptionVerificationFailed = EncVerificationFailed,
        PRIVATE_KEY_VERIFICATION_FAILED = EncVerificationFailed,
        PvtVerificationFailed = EncVerificationFailed,
        VerificationFail = EncVerificationFailed,
        NetworkIssue = UnreachableNetwork,
        NETWORK_UNAVAILABLE = UnreachableNetwork,
        HTTP_REQUEST_FAILED = UnreachableNetwork,
        UNKNOWN_ERROR = UnkownError,
        CouldNotCreate = UnkownError
    }
  public  enum EntireMachineBackupType
    {
        Full,
        Incremental,
        None,
        NonApplicable
    }
  public  enum EnumerationStatus
    {
        Completed,
        NotCompleted
    }
}
