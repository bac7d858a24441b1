using System;
using System.Windows;
using BriveDor.ViewModels.BaseViewModels;
using BriveDorModels.AdoptPC;
using IDUserControlLib.ViewModels.Commands;
using BucketInfo = GarviNix.BackupRestore.BucketInfo;

namespace BriveDor.ViewModels.LoginProcess.AdoptPC
{
    public delegate void ChangeViewEventHandler(Type viewModelType);
    public delegate void CloseWindowEventHandler(Window window);
    public delegate void ShowPvtKeyViewHandler();

    /// <summary>
    /// A screen of the adoption window: it asks the window to show another screen, to close,
    /// or to show the encryption key screen.
    /// </summary>
    public interface IAdoptViewModel
    {
        event ChangeViewEventHandler ChangeView;
        event CloseWindowEventHandler CloseWindow;
        event ShowPvtKeyViewHandler ShowPvtKeyViewFromAdopt;
    }

    /// <summary>
    /// Common part of the adoption screens.
    /// </summary>
    public abstract class AdoptViewModelBase : BaseViewModel, IAdoptViewModel
    {
        public event ChangeViewEventHandler ChangeView;
        public event CloseWindowEventHandler CloseWindow;
        public event ShowPvtKeyViewHandler ShowPvtKeyViewFromAdopt;

        private string description;

        public string Description
        {
            get { return description; }
            set { SetProperty(ref description, value); }
        }

        protected void RaiseChangeView(Type viewModelType)
        {
            (AdoptVMRepository.Get(typeof(AdoptHeaderViewModel)) as AdoptHeaderViewModel)?.SetPreviousView(GetType());
            ChangeView?.Invoke(viewModelType);
        }

        protected void RaiseCloseWindow()
        {
            CloseWindow?.Invoke(null);
        }

        protected void RaiseShowPvtView()
        {
            ShowPvtKeyViewFromAdopt?.Invoke();
        }

        protected AdoptPCViewModel AdoptPC
        {
            get { return AdoptVMRepository.Get(typeof(AdoptPCViewModel)) as AdoptPCViewModel; }
        }
    }

    /// <summary>
    /// The header of the adoption window: Back returns to the screen shown before.
    /// </summary>
    public class AdoptHeaderViewModel : AdoptViewModelBase
    {
        private Type previousView;

        public AdoptHeaderModel ModelObj { get; set; }
        public RelayCommand BackCommand { get; private set; }

        public AdoptHeaderViewModel()
        {
            ModelObj = new AdoptHeaderModel();
            BackCommand = new RelayCommand(o =>
            {
                if (previousView != null)
                    RaiseChangeView(previousView);
            }, o => previousView != null);
        }

        public void SetPreviousView(Type viewModelType)
        {
            previousView = viewModelType;
            ModelObj.IsBackVisible = viewModelType != null;
            BackCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// The first screen: this computer is not yet one of the account's computers; the user goes
    /// on to add it (or to replace one of them), or closes the window.
    /// </summary>
    public class AdoptPCHomeViewModel : AdoptViewModelBase
    {
        public RelayCommand ContinueCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }

        public AdoptPCHomeViewModel()
        {
            ContinueCommand = new RelayCommand(o => RaiseChangeView(typeof(AdoptPCViewModel)));
            CancelCommand = new RelayCommand(o => RaiseCloseWindow());
        }
    }

    /// <summary>
    /// Replacing a computer that backed up from Windows: the user confirms before its backup
    /// location passes to this computer.
    /// </summary>
    public class AdoptPCReplaceViewModel : AdoptViewModelBase
    {
        private BucketInfo device;

        public RelayCommand ReplaceCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }

        public AdoptPCReplaceViewModel()
        {
            ReplaceCommand = new RelayCommand(o => AdoptPC?.ContinueAdoption(device), o => device != null);
            CancelCommand = new RelayCommand(o => RaiseChangeView(typeof(AdoptPCViewModel)));
        }

        public void SetAdoptionDescription(string computerName, BucketInfo selectedDevice)
        {
            device = selectedDevice;
            Description = string.Format("This computer will replace '{0}' and continue its backups.", computerName);
            ReplaceCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// The outcome: the computer was added or replaced one; Done closes the window.
    /// </summary>
    public class AdoptPCResultViewModel : AdoptViewModelBase
    {
        public RelayCommand DoneCommand { get; private set; }

        public AdoptPCResultViewModel()
        {
            DoneCommand = new RelayCommand(o => RaiseCloseWindow());
        }

        public void SetAdoptionDescription(string computerName, string operationDone)
        {
            Description = string.Format("Your computer '{0}' has been {1} successfully.", computerName, operationDone);
        }
    }

    /// <summary>
    /// Another name for this computer (the name is taken, or the operation failed and is tried
    /// again).
    /// </summary>
    public class AdoptPCRenameViewModel : AdoptViewModelBase
    {
        private string computerName;
        private string errorDescription;

        public string ComputerName
        {
            get { return computerName; }
            set { SetProperty(ref computerName, value); }
        }

        public string ErrorDescription
        {
            get { return errorDescription; }
            set { SetProperty(ref errorDescription, value); }
        }

        public RelayCommand ContinueCommand { get; private set; }

        public AdoptPCRenameViewModel()
        {
            ContinueCommand = new RelayCommand(o => AdoptPC?.ContinueWithName(ComputerName), o => !string.IsNullOrWhiteSpace(ComputerName));
        }

        public void SetAdoptionDescription()
        {
            ErrorDescription = string.Empty;
            Description = "A computer of this name is already in your account. Enter another name for this computer.";
        }

        public void SetErrorDescription(string message)
        {
            ErrorDescription = message;
        }
    }

    public partial class AdoptPCViewModel
    {
        /// <summary>
        /// The user confirmed replacing the computer: its location is adopted.
        /// </summary>
        internal void ContinueAdoption(BucketInfo device)
        {
            isAdoptionSelected = true;
            ModelObj.LoadingAnimVisibility = true;
            CreateLocation(device);
        }

        /// <summary>
        /// The computer is added under another name.
        /// </summary>
        internal void ContinueWithName(string nickName)
        {
            isAdoptionSelected = false;
            ModelObj.LoadingAnimVisibility = true;
            CreateLocation(null, nickName);
        }
    }
}
