namespace GarviNix.BackupRestore
{
  /// <summary>
  /// There are no explicit values, so default is NickNameAlreadyExist (0), not None.
  /// </summary>
  public  enum BucketCreationError
    {
        NickNameAlreadyExist,
        EncVerificationFailed,
        UnreachableNetwork,
        UnkownError,
        None
    }
  /// <summary>
  /// Likewise, the default here is Full.
  /// </summary>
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
