/*
 * Holds process-wide references to the application state, the main view model and the
 * SolmeLixService, reachable through a static Instance that the constructor sets. Instance stays
 * null until the first construction, and a second construction throws.
 */
using System;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Service.TrignoRf;
using TrignoControlUtility_API.ViewModel;

namespace TrignoControlUtility_API.Utility
{
    internal class Singleton
    {
        #region Properties
        
        #region Interface

        public ApplicationStateModel ApplicationState { get; }
        public TrignoControlUtilityViewModel TrignoControlUtilityViewModel { get; }
        /// <summary>
        /// Reads through to the service on every access, so it reflects the service's current slot
        /// count.
        /// </summary>
        public int NumberOfSlots
        {
            get { return _solmeLixService.NumSlots; }
        }

        #endregion


        #region Static

        private static Singleton _instance;
        public static Singleton Instance
        {
            get
            {
                return _instance;
            }

            private set
            {
                // Keeps a second construction from replacing the first. The throw comes after the
                // new object's fields were assigned, but Instance still holds the first object.
                if(_instance != null) throw new InvalidOperationException($"Cannot instantiate multiple instances of {nameof(Singleton)}");
                _instance = value;
            }
        }

        #endregion

        #endregion

        private readonly SolmeLixService _solmeLixService;

        public Singleton(ApplicationStateModel applicationState,
                         TrignoControlUtilityViewModel trignoControlUtilityViewModel,
                         SolmeLixService solmeLixService)
        {
            ApplicationState = applicationState;
            TrignoControlUtilityViewModel = trignoControlUtilityViewModel;
            _solmeLixService = solmeLixService;
            Instance = this;
        }
    }
}
