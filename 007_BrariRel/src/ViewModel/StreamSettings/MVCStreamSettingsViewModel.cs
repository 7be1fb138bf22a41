/*
 * Edits the MVC instruction settings: the number of contractions and four period settings (initial
 * rest, contract, rest and final rest). Each period is wrapped in a view model over the matching
 * settings of the generator. Error changes on this object and on every period view model re-check
 * whether Save is enabled. Save commits each period and writes the parsed contraction count back
 * to the generator. Save and Cancel both detach the error handlers and raise CloseView with the
 * previous content to navigate back.
 */
using BrariRel.ViewModel.StreamSettings.Abstract;
using BrariRel.Utility.Instructions;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.Commands;
using IxdaVik.MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BrariRel.ViewModel.Instructions;
using IxdaVik.BaseClasses;
using Evrelix.CalibrationModule.Properties;
using Evrelix.CalibrationModule.ViewModel;

namespace BrariRel.ViewModel.StreamSettings
{
    internal class MVCStreamSettingsViewModel : ValidateUserInputBase, IStreamSettingsViewModel, IContent, IDialogContent
    {
        /// <summary>
        /// Content to return to on close; it is handed over in CloseViewEventArgs.
        /// </summary>
        private readonly IContent _previousContent;
        /// <summary>
        /// Supplies the period settings and the starting count, and receives the new count on save.
        /// </summary>
        private readonly MVCInstructionSetGenerator _instructionSetGenerator;

        private readonly DelegateCommand _saveCommand;

        public event EventHandler<CloseViewEventArgs> CloseView;

        public MVCStreamSettingsViewModel(IContent previousContent, MVCInstructionSetGenerator instructionSetGenerator)
        {
            _previousContent = previousContent;
            _instructionSetGenerator = instructionSetGenerator;

            // Kept in a DelegateCommand field so OnErrorsChanged can raise its CanExecuteChanged.
            _saveCommand = new DelegateCommand(OnSave, CanSave);
            CancelCommand = new DelegateCommand(OnCancel);

            int numContractions = instructionSetGenerator.NumContractions;
            // Held as text so ValidateProperty can reject bad input. For example, "abc" gets the
            // integer message, "1" gets the at-least-two message, and "2" passes.
            NumContractions = numContractions.ToString();
            InstructionPeriodSettings = new List<InstructionPeriodSettingsViewModel>()
            {
                new InstructionPeriodSettingsViewModel(Resources.InitialRestPeriod,
                                                       Resources.TheFirstRestPeriod + "\n" +  Resources.ThisIsDisplayedBeforeTheFirstContractionPeriod + "\n" + Resources.AndIsNOTUsedToCalculateTheNoiseBaseline,
                                                       instructionSetGenerator.InitialRestPeriodSettings),
                new InstructionPeriodSettingsViewModel(Resources.ContractPeriod,
                                                       Resources.ThePeriodOfTimeWhereTheSubjectPerformsAMaximalContraction,
                                                        instructionSetGenerator.ContractPeriodSettings),
                new InstructionPeriodSettingsViewModel(Resources.RestPeriod,
                                                       Resources.ThePeriodOfTimeBetweenContractionPeriods + "\n" + Resources.ThisIsUsedToCalculateTheNoiseBaseline,
                                                        instructionSetGenerator.RestPeriodSettings),
                new InstructionPeriodSettingsViewModel(Resources.FinalRestPeriod,
                                                       Resources.TheFinalRestPeriod + "\n" + Resources.ThisIsDisplayedAfterTheFinalContractionPeriod + "\n" + Resources.AndIsNOTUsedToCalculateTheNoiseBaselineFinalRest,
                                                        instructionSetGenerator.FinalRestPeriodSettings)
            };

            ErrorsChanged += OnErrorsChanged;
            // Errors on any of the four period view models also refresh the save command.
            InstructionPeriodSettings.ForEach(s => s.ErrorsChanged += OnErrorsChanged);
        }

        public string NumContractions { get; set; }

        public List<InstructionPeriodSettingsViewModel> InstructionPeriodSettings { get; }

        public ICommand SaveCommand => _saveCommand;
        public ICommand CancelCommand { get; }

        private bool CanSave(object arg)
        {
            // Save is enabled only when this object and all four period view models report no
            // errors.
            return !HasErrors && InstructionPeriodSettings.All(s => !s.HasErrors);
        }

        private void OnSave(object obj)
        {
            foreach (InstructionPeriodSettingsViewModel settingsToSave in InstructionPeriodSettings)
            {
                // Periods are saved before the count. int.Parse below throws FormatException or
                // OverflowException on text that is not an int.
                settingsToSave.SaveChanges();
            }

            _instructionSetGenerator.NumContractions = int.Parse(NumContractions);

            ReturnToPreviousView();
        }

        private void OnCancel(object obj)
        {
            ReturnToPreviousView();
        }

        private void ReturnToPreviousView()
        {
            // Handlers are removed before CloseView is raised, so the period view models stop
            // calling into this object after it closes.
            ErrorsChanged -= OnErrorsChanged;
            InstructionPeriodSettings.ForEach(s => s.ErrorsChanged -= OnErrorsChanged);

            // Cancel reaches here without calling SaveChanges on any period.
            CloseView?.Invoke(this, new CloseViewEventArgs(_previousContent));
        }

        public Task<bool> CanCloseViewAsync()
        {
            // Closing is never blocked; unsaved edits are not checked.
            return Task.FromResult(true);
        }

        public Task<bool> CanCloseWindowAsync()
        {
            return Task.FromResult(true);
        }

        public void OnLoaded()
        {
        }

        private void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            // Makes bound controls query CanSave again.
            _saveCommand?.InvokeCanExecuteChanged();
        }

        private static bool IsInteger(string input)
        {
            // TryParse also fails for values outside the int range, so such input gets the integer
            // error.
            return int.TryParse(input, out _);
        }

        /// <summary>
        /// Returns the error text for a property, or an empty string when it is valid. Only
        /// NumContractions is checked here.
        /// </summary>
        protected override string ValidateProperty(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(NumContractions):
                    if (!IsInteger(NumContractions))
                        return Resources.PleaseEnterAnIntegerValue;
                    if (int.Parse(NumContractions) < 2)
                        return Resources.ThereMustBeAtLeastTwoContractions;
                break;
            }

            return string.Empty;
        }
    }
}
