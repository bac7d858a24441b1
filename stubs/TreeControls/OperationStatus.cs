// Stand-in for the outside WPF tree-list library: the state of a tree list's listing.
namespace TreeControls.Util
{
    public enum OperationStatus
    {
        WaitingItemsAvailable,
        ItemsAvailable
    }
}
