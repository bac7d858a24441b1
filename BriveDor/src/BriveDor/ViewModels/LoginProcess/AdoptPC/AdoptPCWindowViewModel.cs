/*
 * Keeps one shared instance per adoption view model type and hosts the window-level view model
 * that switches between them. AdoptVMRepository is a static, lazily created map from type to
 * instance: Get creates an instance through its parameterless constructor on the first request,
 * Add with an instance replaces any existing entry, and Dispose drops the whole map so the next
 * Get starts empty. AdoptPCWindowViewModel registers the header and home view models and makes
 * home current. It subscribes to each current view model's events and reacts by swapping
 * CurrentVM, closing the window, or flagging the private key view.
 */
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using System;
using System.Collections.Generic;
using System.Windows;

namespace BriveDor.ViewModels.LoginProcess.AdoptPC
{
    public static class AdoptVMRepository
    {
        static Dictionary<Type, IAdoptViewModel> _vmRepository;
        static Dictionary<Type, IAdoptViewModel> VmRepository
        {
            get
            {
                if (_vmRepository == null)
                {
                    _vmRepository = new Dictionary<Type, IAdoptViewModel>();
                }
                return _vmRepository;
            }
            set { _vmRepository = value; }
        }

        /// <summary>
        /// The type must implement IAdoptViewModel and have a parameterless constructor; otherwise
        /// Activator or the cast throws, and the exception is rethrown to the caller.
        /// </summary>
        public static IAdoptViewModel Get(Type type)
        {
            try
            {
                if (!VmRepository.ContainsKey(type))
                {
                    Add(type);
                }
                return VmRepository[type];
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public static void Add(Type type)
        {
            try
            {
                if (!VmRepository.ContainsKey(type))
                {
                    VmRepository.Add(type, (IAdoptViewModel)Activator.CreateInstance(type));
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Unlike Add(Type), this overwrites an existing entry, so the window can install its own
        /// header and home instances.
        /// </summary>
        public static void Add(Type type, IAdoptViewModel viewModel)
        {
            try
            {
                if (!VmRepository.ContainsKey(type))
                {
                    VmRepository.Add(type, viewModel);
                }
                else
                {
                    VmRepository[type] = viewModel;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Setting the field to null makes the next access build an empty map, so later Get calls
        /// create fresh instances.
        /// </summary>
        public static void Dispose()
        {
            VmRepository = null;
        }
    }

    public class AdoptPCWindowViewModel : BaseViewModel
    {
        public event CloseWindowEventHandler WindowClosed;

        public event ShowPvtKeyViewHandler ShowPvtKeyView;

        /// <summary>
        /// Must be set before an AdoptPCViewModel becomes current, because the CurrentVM setter
        /// filters this list.
        /// </summary>
        public List<ComboBoxItemDeviceID> DeviceIDs { get; set; }

        private IAdoptViewModel _currentVM;
        public IAdoptViewModel CurrentVM
        {
            get { return _currentVM; }
            set
            {
                _currentVM = value;
                var obj = _currentVM as AdoptPCViewModel;
                if (obj != null)
                {
                    // Each time the adopt view model becomes current, its device list is reset to
                    // the entries whose IsDesktopBucket is true.
                    obj.ModelObj.DeviceIDs = DeviceIDs.FindAll(x => x.IsDesktopBucket);
                }
                // Earlier view models keep their subscriptions; the remove-then-add inside
                // SubcribeToEvents stops a shared instance from being subscribed twice.
                SubcribeToEvents(_currentVM);
                RaisePropertyChanged("CurrentVM");
            }
        }

        public Action Close { get; set; }
        public bool IsPvtKeyViewVisible { get; set; }

        public AdoptPCWindowViewModel()
        {
            try
            {
                var headerVM = new AdoptHeaderViewModel();
                SubcribeToEvents(headerVM);
                AdoptVMRepository.Add(typeof(AdoptHeaderViewModel), headerVM);
                AdoptVMRepository.Add(typeof(AdoptPCHomeViewModel), new AdoptPCHomeViewModel());
                CurrentVM = AdoptVMRepository.Get(typeof(AdoptPCHomeViewModel));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in AdoptPCWindowViewModel.AdoptPCWindowViewModel " + ex.Message.ToString());
            }
        }

        private void SubcribeToEvents(IAdoptViewModel viewModel)
        {
            // Removing before adding leaves exactly one handler per event, even when the same
            // shared instance becomes current again.
            viewModel.ChangeView -= ChangeView;
            viewModel.ChangeView += ChangeView;
            viewModel.CloseWindow -= CloseWindow;
            viewModel.CloseWindow += CloseWindow;
            viewModel.ShowPvtKeyViewFromAdopt -= ShowPvtEncView;
            viewModel.ShowPvtKeyViewFromAdopt += ShowPvtEncView;
        }

        /// <summary>
        /// Changes the current view from AdoptPC Window
        /// </summary>
        /// <param name="viewModelType">Type of the view to be changed to</param>
        private void ChangeView(Type viewModelType)
        {
            try
            {
                // Once the private key view has been flagged, any further view change closes the
                // window instead of switching.
                if (IsPvtKeyViewVisible)
                    CloseWindow(null);
                else
                    CurrentVM = AdoptVMRepository.Get(viewModelType);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in AdoptPCWindowViewModel.ChangeView " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Close the popup window
        /// </summary>
        private void CloseWindow(Window window)
        {
            try
            {
                // The repository is cleared before Close so that a reopened window starts with new
                // view model instances. Close must be assigned by the owner; if it throws, the
                // catch logs the error and WindowClosed is not raised.
                AdoptVMRepository.Dispose();
                Close();
                WindowClosed?.Invoke(window);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in AdoptPCWindowViewModel.CloseWindow " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Show the private encryption key view
        /// </summary>
        private void ShowPvtEncView()
        {
            // The flag is set before notifying, so the next ChangeView closes the window.
            IsPvtKeyViewVisible = true;
            ShowPvtKeyView?.Invoke();
        }
    }
}
