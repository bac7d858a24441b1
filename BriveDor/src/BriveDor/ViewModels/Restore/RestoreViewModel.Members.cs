using BriveDor.ViewModels.BaseViewModels;

namespace BriveDor.ViewModels.Restore
{
    public partial class RestoreViewModel : BaseViewModel
    {
        /// <summary>
        /// The shared data folder the restore preferences are kept under.
        /// </summary>
        private string sAppPath
        {
            get { return GlobalOp.sAppPath; }
        }
    }
}
