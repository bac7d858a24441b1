namespace GarviNix.Utility
{
    /// <summary>
    /// The state of an account's encryption key at sign-in (the sign-in forms' SetGetPvtKey):
    /// the private key is stored here, a private key is set but not stored here, no key is set
    /// yet, the default key is used, or a sub-account that must set a private key.
    /// </summary>
    public enum KeyStatus
    {
        NORMAL = 0,
        EXISTING_NOTEVS = 1,
        EXISTINGDEFAULT_ACCOUNT = 2,
        DEFAULT_ACCOUNT = 3,
        NEW_ACCOUNT = 4
    }
}
