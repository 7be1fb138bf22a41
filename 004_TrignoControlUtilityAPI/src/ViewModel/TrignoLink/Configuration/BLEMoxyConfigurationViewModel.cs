/*
 * Edits a BLE Moxy sensor's update type. The choice is copied from the model when the view model
 * is built and written back only when the base class runs SaveChanges on save-and-exit, so exiting
 * without saving leaves the model untouched.
 */
using System.Collections.Generic;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoLink.Sensors;

namespace TrignoControlUtility_API.ViewModel.TrignoLink.Configuration
{
    internal class BLEMoxyConfigurationViewModel : LinkConfigurationViewModelBase
    {
        #region Properties

        public string SelectedUpdateType { get; set; }
        /// <summary>
        /// The options are read from the model on each access.
        /// </summary>
        public IEnumerable<string> UpdateTypes
        {
            get { return _model.UpdateTypes; }
        }

        #endregion

        #region Construction

        private readonly BLEMoxySensorModel _model;

        public BLEMoxyConfigurationViewModel(IApplicationStateModel applicationState, BLEMoxySensorModel model)
            : base(applicationState, model)
        {
            _model = model;
            SelectedUpdateType = _model.SelectedUpdateType;
        }
        #endregion


        #region Methods

        protected override void SaveChanges()
        {
            _model.SelectedUpdateType = SelectedUpdateType;
        }
        
        #endregion
    }
}
