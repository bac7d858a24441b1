/// <summary>
/// Callback type that receives a backup status as one string.
/// </summary>
public delegate void UpdateBackupStatus(string status);
