/*
 * Holds a nested enum with four values: Local, Online, Trash and SnapShot.
 */
namespace DralaTec.ViewIdentifier
{
    class ViewIdentifier
    {
        public enum AuthListType
        {
            Local, Online, Trash, SnapShot
        }
    }
}
