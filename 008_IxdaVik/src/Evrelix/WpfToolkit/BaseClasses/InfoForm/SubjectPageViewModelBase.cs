/*
 * Backs a subject information form: personal details, address, birthplace and demographic choices
 * are each kept in a private field and exposed as a property whose setter goes through the base
 * class's SetProperty. The constructor seeds four option lists for the choice fields and builds
 * the save command from Save and CanSave. Only FullName and DateOfBirth decide whether saving is
 * allowed, so only their setters ask the command to re-check. Running the command only sets
 * IsSaveComplete to true; nothing in this class stores the entered values elsewhere or sets the
 * flag back to false.
 */
using System;
using System.Collections.ObjectModel;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;

namespace Evrelix.WpfToolkit.BaseClasses.InfoForm
{
    public class SubjectPageViewModelBase : PropertyChangedBase
    {
        private string? _fullName;
        private DateTime? _dateOfBirth;
        /// <summary>
        /// Age is kept as free text and is not computed from _dateOfBirth anywhere in this class.
        /// </summary>
        private string? _age;
        private string? _phoneNum;
        private string? _ssn;
        private string? _aliases;
        private string? _caseNum;
        private string? _description;
        private string? _street;
        private string? _apartment;
        private string? _city;
        private string? _state;
        private string? _country;
        private string? _zipCode;
        private string? _primaryPhoneNum;
        /// <summary>
        /// Each options collection is filled once in the constructor, while its matching string
        /// field holds the chosen entry; nothing here checks that the choice is one of the listed
        /// options.
        /// </summary>
        private ObservableCollection<string>? _genderOptions;
        private string? _gender;
        private string? _birthplaceCity;
        private string? _birthplaceState;
        private string? _birthplaceCountry;
        private ObservableCollection<string>? _maritalStatusOptions;
        private string? _maritalStatus;

        private ObservableCollection<string>? _educationOptions;
        private string? _education;

        private ObservableCollection<string>? _raceOptions;
        private string? _race;
        
        /// <summary>
        /// Assigned in the constructor and not reassigned anywhere in this class, which is why
        /// SaveCommand and the setters can use the null-forgiving operator.
        /// </summary>
        private DelegateCommand? _saveCommand;
        private bool _isSaveComplete;
        public SubjectPageViewModelBase()
        {
            _genderOptions = new ObservableCollection<string>{"M",  "F"};
            _maritalStatusOptions = new ObservableCollection<string>{"Single", "Married", "Divorced", "Separated", "Widowed"};
            _educationOptions = new ObservableCollection<string>
            {
                "Some High School",
                "High School Graduate",
                "GED",
                "Some College",
                "College Graduate",
                "Graduate Work"
            };
            _raceOptions = new ObservableCollection<string>
            {
                "White (Non-Hispanic)",
                "Black (Non-Hispanic)",
                "Hispanic",
                "American Native",
                "Asian/Pacific Islander",
                "Other",
                "Illegal to Designate",
                "Pending Designation"
            };
            // Save and CanSave are handed to the command as its handlers; this must happen in the
            // constructor, because the FullName and DateOfBirth setters call into _saveCommand.
            _saveCommand = new DelegateCommand(Save, CanSave);
            _isSaveComplete = false;
        }
        
        
        public System.Windows.Input.ICommand SaveCommand => _saveCommand!;

        public bool IsSaveComplete
        {
            get => _isSaveComplete;
            set => SetProperty( ref _isSaveComplete, value);
        }
        public string? FullName
        {
            get => _fullName;
            set
            {
                // The value is stored before InvokeCanExecuteChanged so that CanSave, when
                // re-queried, reads the new name; for example, typing the first character of a
                // name with a date already set turns the command from disabled to enabled.
                SetProperty( ref _fullName, value);
                _saveCommand!.InvokeCanExecuteChanged();
            }
        }


        public DateTime? DateOfBirth
        {
            get => _dateOfBirth;
            set
            {
                // Same order as FullName: store first, then let the command re-check, so clearing
                // the date to null disables saving at once.
                SetProperty(ref _dateOfBirth, value);
                _saveCommand!.InvokeCanExecuteChanged();
            }
        }

        public string? Age
        {
            get => _age;
            // Setters like this one leave the command alone, since CanSave reads only FullName and
            // DateOfBirth.
            set => SetProperty( ref _age, value);
        }

        public string? PhoneNum
        {
            get => _phoneNum;
            set => SetProperty( ref _phoneNum, value);
        }


        public string? SSN
        {
            get => _ssn;
            set => SetProperty( ref _ssn, value);
        }


        public string? Aliases
        {
            get => _aliases;
            set => SetProperty( ref _aliases, value);
        }


        public string? CaseNum
        {
            get => _caseNum;
            set => SetProperty( ref _caseNum, value);
        }


        public string? Description
        {
            get => _description;
            set => SetProperty( ref _description, value);
        }


        public string? Street
        {
            get => _street;
            set => SetProperty( ref _street, value);
        }


        public string? Apartment
        {
            get => _apartment;
            set => SetProperty( ref _apartment, value);
        }


        public string? City
        {
            get => _city;
            set => SetProperty( ref _city, value);
        }


        public string? State
        {
            get => _state;
            set => SetProperty( ref _state, value);
        }


        public string? Country
        {
            get => _country;
            set => SetProperty( ref _country, value);
        }


        public string? ZipCode
        {
            get => _zipCode;
            set => SetProperty( ref _zipCode, value);
        }


        public string? PrimaryPhoneNum
        {
            get => _primaryPhoneNum;
            set => SetProperty( ref _primaryPhoneNum, value);
        }


        /// <summary>
        /// Replacing the whole list through this setter raises a change for GenderOptions; adding
        /// or removing items on the existing collection notifies through ObservableCollection
        /// instead.
        /// </summary>
        public ObservableCollection<string>? GenderOptions
        {
            get => _genderOptions;
            set => SetProperty( ref _genderOptions, value);
        }


        public string? Gender
        {
            get => _gender;
            set => SetProperty( ref _gender, value);
        }


        public string? BirthplaceCity
        {
            get => _birthplaceCity;
            set => SetProperty( ref _birthplaceCity, value);
        }


        public string? BirthplaceState
        {
            get => _birthplaceState;
            set => SetProperty( ref _birthplaceState, value);
        }


        public string? BirthplaceCountry
        {
            get => _birthplaceCountry;
            set => SetProperty( ref _birthplaceCountry, value);
        }


        public ObservableCollection<string>? MaritalStatusOptions
        {
            get => _maritalStatusOptions;
            set => SetProperty( ref _maritalStatusOptions, value);
        }


        public string? MaritalStatus
        {
            get => _maritalStatus;
            set => SetProperty( ref _maritalStatus, value);
        }

        public ObservableCollection<string>? EducationOptions
        {
            get => _educationOptions;
            set => SetProperty( ref _educationOptions, value);
        }

        public string? Education
        {
            get => _education;
            set => SetProperty( ref _education, value);
        }


        public ObservableCollection<string>? RaceOptions
        {
            get => _raceOptions;
            set => SetProperty( ref _raceOptions, value);
        }


        public string? Race
        {
            get => _race;
            set => SetProperty( ref _race, value);
        }


        /// <summary>
        /// Ignores its argument; running the command does nothing beyond raising the IsSaveComplete
        /// change.
        /// </summary>
        private void Save(object obj)
        {
            IsSaveComplete = true;
        }

        private bool CanSave(object obj)
        {
            // The null test comes first so the && short-circuit prevents reading Length on null. A
            // name of "" returns false, while a name of only spaces with a date set returns true,
            // since whitespace is not trimmed.
            return FullName != null &&
                   DateOfBirth != null &&
                   FullName.Length != 0 &&
                   DateOfBirth != null;
        }
    }
}
