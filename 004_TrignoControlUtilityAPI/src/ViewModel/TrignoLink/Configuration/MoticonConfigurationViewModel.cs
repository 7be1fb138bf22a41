/*
 * Edits a Moticon sensor's mode as a local copy of the model's SelectedMode. The copy is written
 * back only when the base class's save-and-exit command calls SaveChanges, so a plain exit
 * discards the choice.
 */
using System.Collections.Generic;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoLink.Sensors;

namespace TrignoControlUtility_API.ViewModel.TrignoLink.Configuration
{
    internal class MoticonConfigurationViewModel : LinkConfigurationViewModelBase
    {
        #region Properties

        /// <summary>
        /// Read from the model on each access; only SelectedMode is buffered locally.
        /// </summary>
        public List<string> Modes
        {
            get { return _model.Modes; }
        }

        public string SelectedMode { get; set; }

        #endregion


        #region Construction

        private readonly MoticonSensorModel _model;

        public MoticonConfigurationViewModel(IApplicationStateModel applicationState, MoticonSensorModel model)
            : base(applicationState, model)
        {
            _model = model;
            SelectedMode = _model.SelectedMode;
        }

        #endregion


        #region Methods

        protected override void SaveChanges()
        {
            _model.SelectedMode = SelectedMode;
        }

        #endregion
    }
}
