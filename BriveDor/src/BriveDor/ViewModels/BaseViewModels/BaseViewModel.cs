/*
 * Base for the application's view models: extends the library base view model and gives each
 * instance its own GlobalOperation.
 */
using Client.Utility;

namespace BriveDor.ViewModels.BaseViewModels
{
    public class BaseViewModel : IDUserControlLib.ViewModels.BaseViewModels.BaseViewModel
    {
        public GlobalOperation GlobalOp { get; set; } = new GlobalOperation();
        private bool isDedupUser;

        public BaseViewModel()
           : base()
        {
        }
    }
}
