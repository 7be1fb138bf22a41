using BrariRel.ViewModel.Channels;
using BrariRel.Context;
using BrariRel.Model;
using Evrelix.CalibrationModule.Properties;
using BrariRel.Utility;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evrelix.CalibrationModule.Utility.EventArguments;
using BrariRel.Utility.Enums;
using IxdaVik.Extensions;

namespace BrariRel.ViewModel.Calibrations.Abstract
{
    /// <summary>
    /// View Model that exposes <see cref="CalibrationModel"/> child list and individual <see cref="DataPointModel"/> properties to View. 
    /// </summary>
    internal abstract class BaseCalibrationViewModel : ValidateUserInputBase, IContent, Evrelix.CalibrationModule.Utility.ICanCloseModule, Evrelix.CalibrationModule.ViewModel.IDialogContent
    {
        private readonly CalibrationContext _context;
        private readonly DelegateCommand _cancelCommand;
        private readonly DelegateCommand _saveAndExitCommand;
        private readonly DelegateCommand _saveNameCommand;
        private IChannelViewModel _focusedChannel;
        private string _name;
        private bool canStreamAllChannels;
        private bool isMVCSettings;
        /// <summary>
        /// The naming pop-up opens first, so a calibration is named before any channel is edited.
        /// </summary>
        private bool _isNamingPopUpVisible = true;

        /// <summary>
        /// Occurs when this <see cref="BaseCalibrationViewModel"/> needs to replace the main module content.
        /// </summary>
        public event EventHandler<CloseViewEventArgs> CloseView;


        /// <summary>
        /// Occurs when this <see cref="BaseCalibrationViewModel"/> needs to close the entire module.
        /// </summary>
        public event EventHandler<CloseModuleEventArgs> CloseModule;


        /// <summary>
        /// For the data binding of IsVisible for the pop up used for naming calibrations.
        /// </summary>
        public bool IsNamingPopUpVisible
        {
            get 
            { 
                return _isNamingPopUpVisible;
            }
            set
            {
                SetProperty(ref _isNamingPopUpVisible, value);
            }
        }
        

        /// <summary>
        /// Constructor.
        /// </summary>
        public BaseCalibrationViewModel(CalibrationContext context, CalibrationModel model, IEnumerable<IChannelViewModel> channels)
        {
            _context = context;
            this.Model = model;
            // Goes through the setter, so a null model name would throw on Trim.
            Name = this.Model.Name;
            int count = 0;

            this.Channels = channels.ToList();

            foreach (var channel in Channels)
            {
                channel.RequestFocus += OnChannelRequestFocus;
                channel.ContentChangeRequested += OnChannelContentChangeRequested;
                channel.ErrorsChanged += OnErrorsChanged;

                // The first channel gets focus and every other channel is told to drop focus, so
                // exactly one channel starts focused; with no channels none is focused.
                if (count++ == 0)
                {
                    FocusedChannel = channel;
                }
                else
                {
                    channel.RemoveFocus();
                }
            }

            if (Model.Type == CalibrationType.MVC)
            {
                isMVCSettings = true;
                if (Channels.Count > 1)
                {
                    // Streaming all channels is offered only for MVC calibrations with at least
                    // two channels.
                    canStreamAllChannels = true;
                }
                
            }



            _cancelCommand = new DelegateCommand(OnCancel);
            _saveAndExitCommand = new DelegateCommand(OnSaveAndExit, CanSave);
            _saveNameCommand = new DelegateCommand(OnSaveName, CanSaveName);
            
            // Both the calibration's own errors and every channel's errors re-evaluate whether
            // saving is allowed.
            ErrorsChanged += OnErrorsChanged;

        }

        /// <summary>
        /// The data for the underlying SQL table.
        /// </summary>
        public CalibrationModel Model { get; }

        /// <summary>
        /// True when this is an MVC calibration with more than one channel.
        /// </summary>
        public bool CanStreamAllChannels 
        {
            get 
            { 
                return canStreamAllChannels;
            } 
        }

        /// <summary>
        /// True when the calibration is of type <see cref="CalibrationType.MVC"/>.
        /// </summary>
        public bool IsMVCSettings 
        { 
            get 
            { 
                return isMVCSettings;
            } 
        }

        /// <summary>
        /// Gets or sets the currently focused channel in the <see cref="Channels"/> list.
        /// </summary>
        /// <remarks>
        /// The paired View supports single selection from multiple instances of <see cref="IChannelViewModel"/> 
        /// via setting this variable instead on the individual ViewModels.
        /// </remarks>
        public IChannelViewModel FocusedChannel
        {
            get => _focusedChannel;
            set
            {
                var prevFocus = _focusedChannel;
                // Focus changes only when the value really differs, so reselecting the same
                // channel does not toggle its focus off and on.
                if (SetProperty(ref _focusedChannel, value))
                {
                    prevFocus?.RemoveFocus();
                    _focusedChannel?.OnReceiveFocus();
                }
            }
        }

        /// <summary>
        /// Updatable name for the calibration.
        /// </summary>
        public string Name
        {
            get => _name;
            // Trims on every set, so a name of only spaces becomes empty and fails validation; a
            // null value throws.
            set => SetProperty(ref _name, value.Trim());
        }

        /// <summary>
        /// List of relevant <see cref="ChannelModel"/> for each corresponding <see cref="Model"/>.
        /// </summary>
        public List<IChannelViewModel> Channels { get; }



        #region ICommands
        /// <summary>
        /// Returns command that allows user to select to cancel changes (without a SQL save).
        /// </summary>
        public ICommand CancelCommand => _cancelCommand;

        /// <summary>
        /// Returns command that allows user to make current changes persist to the underlying database.
        /// </summary>
        public ICommand SaveAndExitCommand => _saveAndExitCommand;

        
        /// <summary>
        /// Returns command that allows user to make make the entered name persist on Enter key.
        /// </summary>
        public ICommand SaveNameCommand => _saveNameCommand;
        #endregion ICommands

        private bool CalibrationIsNotNull(object arg)
        {
            return this != null;
        }

        /// <summary>
        /// Asynchronous method that allows proper cleanup before closing the SQL context.
        /// </summary>
        public async Task CloseAsync()
        {
            // The context is disposed before the view closes, so nothing may use it after this.
            await _context.DisposeAsync();
            CloseView?.Invoke(this, new CloseViewEventArgs());
        }

        /// <summary>
        /// Performs logic that needs to occur when the View related View is loaded.
        /// </summary>
        public void OnLoaded()
        {
            FocusedChannel?.OnReceiveFocus();
        }


        #region Command events
        private void OnCancel(object obj)
        {
            // Not awaited; the cancel command returns before the context is disposed.
            CloseAsync();
        }

        private bool CanSave(object obj)
        {
            return !HasErrors &&
                   Channels.All(chan => !chan.HasErrors);
        }

        private bool CanSaveName(object obj)
        {
            return true;
        }

        private void OnSaveAndExit(object obj)
        {
            // SaveAndExitAsync raises CloseModule with the model only once the save has finished;
            // a failing save leaves the calibration open.
            SaveAndExitAsync().ExecuteSafeAsync(e => { throw new InvalidOperationException("Exception thrown while saving.", e); });
        }
        
        private void OnSaveName(object obj)
        {
            
            IsNamingPopUpVisible = false;
        }

        private async Task SaveAndExitAsync()
        {
            Model.Name = Name;

            // Decides between insert and update: a calibration not yet stored is added, an
            // existing one is updated.
            var foundCalibration = await _context.Calibrations.FindAsync(Model.CalibrationId);
            if (foundCalibration == null)
            {
                _context.Calibrations.Add(Model);
            }
            else
            {
                _context.Calibrations.Update(Model);
            }

            // Channel edits are written into the model before SaveChangesAsync, so they are saved
            // together in a single call.
            Channels.ForEach(c => c.SaveChanges());
            Model.DateEdited = DateTime.Now;
            await _context.SaveChangesAsync();
            await CloseAsync();
            CloseModuleEventArgs eventArgs = new CloseModuleEventArgs(Model);
            CloseModule?.Invoke(this, eventArgs);
        }

        #endregion Command events


        #region Events
        private void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            _saveAndExitCommand?.InvokeCanExecuteChanged();
        }

        private void OnChannelRequestFocus(object sender, EventArgs e)
        {
            FocusedChannel = sender as IChannelViewModel;
        }
        #endregion Events


        /// <summary>
        /// Prepares the main module's content for closure.
        /// </summary>
        /// <returns><see langword="true"/> instantly.</returns>
        /// <remarks>
        /// If a scenario arises after the initial view creation in which returning <see langword="false"/> becomes a legitimate result,
        /// this method should be altered.
        /// </remarks>
        public Task<bool> CanCloseViewAsync()
        {
            return Task.FromResult(true);
        }


        public Task<bool> CanCloseWindowAsync()
        {
            // Runs on the UI thread, since the message box must be shown there; closing is allowed
            // only when the user answers Yes.
            return Application.Current.Dispatcher.Invoke(() =>
            {
                                       
                return Task.FromResult(
                    IxdaVik.Resources.CustomMessageBox.Show(Resources.CloseWithoutSaving, Resources.ExitCalibration,
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes);
            });
        }

        /// <summary>
        /// For when children <see cref="IChannelViewModel"/>s need to replace the main view content.
        /// </summary>
        private void OnChannelContentChangeRequested(object sender, BrariRel.Utility.EventArguments.ContentChangeRequestedEventArgs e)
        {
            // A channel's replacement content is built with this view model, so that content can
            // return to this calibration.
            CloseView?.Invoke(this, new CloseViewEventArgs(e.GetNewContent(this)));
        }


        protected void InvokeCloseView(CloseViewEventArgs e)
        {
            CloseView?.Invoke(this, e);
        }


        /// <summary>
        /// Ensures user input is valid.
        /// </summary>
        /// <returns>Error message for some errors.</returns>
        protected override string ValidateProperty(string propertyName)
        {
            // Only Name is checked; a blank name yields an error message, and an empty string
            // means valid.
            return propertyName switch
            {
                nameof(Name) when _rules.IsEmptyInput(Name) => Resources.FieldCannotBeBlank,
                _ => "",
            };
        }
    }
}
