/*
 * Gives the TrignoLink sensor configuration screens a shared save/exit flow. Derived view models
 * buffer edits and implement SaveChanges: save-and-exit calls it and then closes, while exit only
 * closes. Both put the application state back to IDLE and raise ConfigurationViewClosed.
 * CanSaveChanges gates the save command, derived classes call RunSaveCommandValidation when its
 * answer may have changed, and the sensor name is forwarded from the model as a change
 * notification.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using System;
using System.ComponentModel;
using System.Windows.Input;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoLink.Abstract;
using TrignoControlUtility_API.Utility.Enums;

namespace TrignoControlUtility_API.ViewModel.TrignoLink.Configuration
{
    internal abstract class LinkConfigurationViewModelBase : PropertyChangedBase, IConfigurationViewModel
    {
        #region Properties

        public string SensorName
        {
            get { return _model.SensorName; }
        }


        public ICommand SaveExitCommand
        {
            get { return _saveExitCommand; }
        }

        public ICommand ExitCommand { get; }

        #endregion


        #region Construction

        private readonly IApplicationStateModel _applicationState;
        private readonly BaseLinkSensorModel _model;
        private readonly DelegateCommand _saveExitCommand;

        protected abstract void SaveChanges();
        public event EventHandler ConfigurationViewClosed;

        protected LinkConfigurationViewModelBase(IApplicationStateModel applicationState, BaseLinkSensorModel model)
        {
            _applicationState = applicationState;
            _model = model;

            PropertyChangedEventManager.AddHandler(_model, OnSensorNameChanged, nameof(BaseLinkSensorModel.SensorName)); // will be removed when VM is GCed. 

            _saveExitCommand = new DelegateCommand(OnSaveExit, CanSaveExit);
            ExitCommand = new DelegateCommand(OnExit);
        }

        #endregion


        #region Methods

        /// <summary>
        /// Resets the state to IDLE without raising ConfigurationViewClosed.
        /// </summary>
        public void HandleViewUnloaded()
        {
            CloseConfiguration(false);
        }

        protected void RunSaveCommandValidation()
        {
            // Makes the command re-query CanSaveExit, so bound controls enable or disable to
            // match.
            _saveExitCommand.InvokeCanExecuteChanged();
        }

        protected virtual bool CanSaveChanges()
        {
            return true;
        }

        #endregion


        #region Event Handlers

        private bool CanSaveExit(object arg)
        {
            return CanSaveChanges();
        }

        private void OnSaveExit(object arg)
        {
            // If SaveChanges throws, the configuration stays open and the state is not reset.
            SaveChanges();
            CloseConfiguration();
        }

        private void OnExit(object arg)
        {
            CloseConfiguration();
        }

        private void CloseConfiguration(bool doCloseView = true)
        {
            _applicationState.State = ApplicationState.IDLE;

            if (doCloseView)
            {
                ConfigurationViewClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnSensorNameChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(SensorName));
        }

        #endregion
    }
}
