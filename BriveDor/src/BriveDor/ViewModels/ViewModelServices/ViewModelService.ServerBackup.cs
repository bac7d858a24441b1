using System.Collections.Generic;
using BriveDor.ViewModels.BaseViewModels;

namespace BriveDor.ViewModels.ViewModelServices
{
    public sealed partial class ViewModelService : BaseViewModel
    {
        /// <summary>
        /// The account's backed-up computers by device id, with the backup version of each, for
        /// the server restores' device lists.
        /// </summary>
        public Dictionary<string, string> DictDeviceIDVersion { get; set; }
    }
}
