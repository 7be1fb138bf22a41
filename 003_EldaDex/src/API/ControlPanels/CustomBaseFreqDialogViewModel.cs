/*
 * Backs the dialog for entering four base frequencies. Each field keeps both the typed text and a
 * parsed number, and validation checks the number. The set command is enabled only while no field
 * has an error. ShowDialog blocks until the window closes. If errors remain, it returns false and
 * zeros; otherwise it returns the four numbers and whether the set command closed the window.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using System.ComponentModel;
using System.Windows.Input;

namespace EldaDex.API.ControlPanels
{
    public class CustomBaseFreqDialogViewModel : ValidateUserInputBase
    {
        /// <summary>
        /// Used for unparsable text and for omitted constructor arguments. It lies outside 2400 to
        /// 2500, so it always fails validation.
        /// </summary>
        private const int INVALID_FREQ_VALUE = -1;

        private static string FREQ_INPUT_REQUIREMENTS_STRING => Properties.Resources.MustBeAValue2400And2500;

        private readonly CustomBaseFreqDialog _view;
        private readonly DelegateCommand _setFreqsCommand;

        private string _freqString1;
        private string _freqString2;
        private string _freqString3;
        private string _freqString4;

        private int _freq1;
        private int _freq2;
        private int _freq3;
        private int _freq4;

        /// <summary>
        /// Set only by the set command, so closing the window any other way makes ShowDialog return
        /// false.
        /// </summary>
        private bool _wasSuccess = false;

        public CustomBaseFreqDialogViewModel(int freq1 = INVALID_FREQ_VALUE,
            int freq2 = INVALID_FREQ_VALUE,
            int freq3 = INVALID_FREQ_VALUE,
            int freq4 = INVALID_FREQ_VALUE)
        {
            _freq1 = freq1;
            _freq2 = freq2;
            _freq3 = freq3;
            _freq4 = freq4;

            _freqString1 = _freq1.ToString();
            _freqString2 = _freq2.ToString();
            _freqString3 = _freq3.ToString();
            _freqString4 = _freq4.ToString();

            _setFreqsCommand = new DelegateCommand(OnSetFreqs, CanSetFreqs);

            ErrorsChanged += OnErrorsChanged;
            // The window is created once here with this object as its data context. A WPF window
            // cannot be shown again after it closes, so each instance supports one ShowDialog
            // call.
            _view = new CustomBaseFreqDialog() { DataContext = this };
        }

        public string Freq1
        {
            get => _freqString1;
            set
            {
                // The number is parsed before SetProperty because ValidateProperty checks the int
                // field, not the text.
                _freq1 = ParseFreqInput(value);
                SetProperty(ref _freqString1, value);
            }
        }

        public string Freq2
        {
            get => _freqString2;
            set
            {
                _freq2 = ParseFreqInput(value);
                SetProperty(ref _freqString2, value);
            }
        }

        public string Freq3
        {
            get => _freqString3;
            set
            {
                _freq3 = ParseFreqInput(value);
                SetProperty(ref _freqString3, value);
            }
        }

        public string Freq4
        {
            get => _freqString4;
            set
            {
                _freq4 = ParseFreqInput(value);
                SetProperty(ref _freqString4, value);
            }
        }

        public ICommand SetFreqsCommand => _setFreqsCommand;

        public bool ShowDialog(out int freq1, out int freq2, out int freq3, out int freq4)
        {
            _view.ShowDialog();

            if (HasErrors)
            {
                freq1 = 0;
                freq2 = 0;
                freq3 = 0;
                freq4 = 0;
                return false;
            }
            else
            {
                freq1 = _freq1;
                freq2 = _freq2;
                freq3 = _freq3;
                freq4 = _freq4;
                return _wasSuccess;
            }
        }

        private bool CanSetFreqs(object arg) => !HasErrors;

        private void OnSetFreqs(object obj)
        {
            _wasSuccess = true;
            _view.Close();
        }

        /// <summary>
        /// Non-numeric text such as "24a0" yields -1, which validation then rejects.
        /// </summary>
        private static int ParseFreqInput(string input)
        {
            if (!int.TryParse(input, out int result))
            {
                result = INVALID_FREQ_VALUE;
            }
            return result;
        }

        private static bool IsInvalidFreq(int freq)
        {
            // The bounds are inclusive: 2400 and 2500 pass, while 2399 and 2501 fail.
            return freq < 2400 || freq > 2500;
        }

        private void OnErrorsChanged(object? sender, DataErrorsChangedEventArgs e)
        {
            // Refreshes the command's CanExecute so the set button follows the current error
            // state.
            _setFreqsCommand.InvokeCanExecuteChanged();
        }

        /// <summary>
        /// Returns the requirements message for a field whose number is out of range, and an empty
        /// string otherwise.
        /// </summary>
        protected override string ValidateProperty(string propertyName)
        {
            return propertyName switch
            {
                nameof(Freq1) when IsInvalidFreq(_freq1) => FREQ_INPUT_REQUIREMENTS_STRING,
                nameof(Freq2) when IsInvalidFreq(_freq2) => FREQ_INPUT_REQUIREMENTS_STRING,
                nameof(Freq3) when IsInvalidFreq(_freq3) => FREQ_INPUT_REQUIREMENTS_STRING,
                nameof(Freq4) when IsInvalidFreq(_freq4) => FREQ_INPUT_REQUIREMENTS_STRING,
                _ => string.Empty
            };
        }
    }
}
