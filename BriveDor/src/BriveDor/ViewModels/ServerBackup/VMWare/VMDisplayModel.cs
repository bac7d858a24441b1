/*
 * Holds the user's choice between restoring to the same VM or to a new one, plus the new VM name,
 * and validates that name for WPF binding. IsSameVM and IsNewVM read one backing flag, so they are
 * always opposite, and setting either raises change events for both and for IsValid. IsValid and
 * the IDataErrorInfo indexer apply the same checks to the trimmed name, and both stay silent until
 * HasInteracted is true. The NewVMName setter sets HasInteracted on its first real change, so a
 * blank form shows no error before the user types.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public class VMDisplayModel : INotifyPropertyChanged, IDataErrorInfo
    {
        private string machineName;
        private string newVMName;
        /// <summary>
        /// Defaults to "Same VM" and is stored apart from _isNewVM; neither setter updates the
        /// other.
        /// </summary>
        private string selectedOption = "Same VM";
        private bool _isNewVM;
        private bool hasInteracted;

        public bool IsSameVM
        {
            get => !_isNewVM;
            set
            {
                // The flag holds the inverse of the incoming value, and an unchanged value returns
                // before any event is raised.
                if (_isNewVM == !value) return;
                _isNewVM = !value;
                OnPropertyChanged(nameof(IsSameVM));
                OnPropertyChanged(nameof(IsSameVM));
                OnPropertyChanged(nameof(IsNewVM));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public bool IsNewVM
        {
            get => _isNewVM;
            set
            {
                if (_isNewVM == value) return;
                _isNewVM = value;
                OnPropertyChanged(nameof(IsNewVM));
                OnPropertyChanged(nameof(IsSameVM));
                OnPropertyChanged(nameof(IsNewVM));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(NewVMName));
            }
        }

        public string MachineName
        {
            get => machineName;
            set
            {
                machineName = value;
                OnPropertyChanged(nameof(MachineName));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public string SelectedOption
        {
            get => selectedOption;
            set
            {
                selectedOption = value;
                OnPropertyChanged(nameof(SelectedOption));
            }
        }

        public string NewVMName
        {
            get => newVMName;
            set
            {
                // Checking equality first keeps a rebind of the same value from marking the field
                // as touched.
                if (newVMName == value) return;
                newVMName = value;
                // Setting HasInteracted raises its own notifications for NewVMName and IsValid
                // before this setter raises them again.
                if (!HasInteracted)
                    HasInteracted = true;
                OnPropertyChanged(nameof(NewVMName));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged("IsVMWareRestoreButtonEnabled");
            }

        }

        public List<string> ExistingVMNames { get; set; } = new List<string>();

        public bool HasInteracted
        {
            get => hasInteracted;
            set
            {
                if (hasInteracted != value)
                {
                    hasInteracted = value;
                    OnPropertyChanged(nameof(HasInteracted));
                    OnPropertyChanged(nameof(NewVMName));
                    OnPropertyChanged(nameof(IsValid));
                    OnPropertyChanged("IsVMWareRestoreButtonEnabled");
                }
            }
        }
        /// <summary>
        /// A null name is treated as empty before trimming; for example "  ab  " trims to "ab"
        /// (length 2) and is valid once HasInteracted is true, while "a" or null is not.
        /// </summary>
        public bool IsValid
        {
            get
            {
                string trimmedName =(NewVMName ?? "").Trim();

                return HasInteracted &&
                      !string.IsNullOrEmpty(trimmedName) &&
                      trimmedName.Length >= 2 &&
                      trimmedName.Length <= 80 &&
                     !ContainsUnicodeCharacters(trimmedName);
            }
        }

        /// <summary>
        /// Only NewVMName is validated, and any other column returns null; the first failing check
        /// wins in the order empty, length, characters, so "é1" passes the 2-80 length check and
        /// fails the character check.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(NewVMName))
                {
                    if (!HasInteracted)
                    {
                        return null;
                    }

                    string name = (NewVMName ?? "").Trim();

                    if (string.IsNullOrEmpty(name))
                        return "Enter a name for the VM";

                    if (name.Length < 2 || name.Length > 80)
                        return "VM name can contain 2 - 80 characters";

                    if (ContainsUnicodeCharacters(name))
                        return "VM name contains Unicode characters";
                }

                return null;
            }
        }
        private bool ContainsUnicodeCharacters(string input)
        {
            // Flags any character with a code above 127, and also the double quote, colon, forward
            // slash and backslash.
            return input.Any(c => c > 127 || c == '"' || c == ':' || c == '/' || c == '\\');
        }

        /// <summary>
        /// Returning null means no object-level error is reported, only the per-property messages.
        /// </summary>
        public string Error => null;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
