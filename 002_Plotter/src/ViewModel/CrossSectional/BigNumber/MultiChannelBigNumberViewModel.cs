/*
 * Shows several channels' big-number displays in one expandable view, with one child marked
 * current and commands to step through them. The constructor fills the child list, adds each
 * child's view to the expanded view, gives the children's channel ids to the base class and
 * selects the first child. SetValue copies the base's latest value for a channel into the matching
 * child, whose own timer then renders it. While an in-stream calibration is armed, each Update
 * reads a progress channel from the data depot to show and fill a calibration overlay. The overlay
 * is hidden once any calibration channel of this plot has data.
 */
using IxdaVik.MVVM.Overlay;
using Plotter.View.BigNumber;
using System;
using System.Windows;
using System.Collections.ObjectModel;
using Plotter.Model;
using SciChart.Core.Extensions;
using SciChart.Charting.Model.DataSeries;
using IxdaVik.Commands;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Input;
using Plotter.Enums;
using Plotter.ViewModel.Overlay;

namespace Plotter.ViewModel.CrossSectional.BigNumber
{
    public class MultiChannelBigNumberViewModel : CrossSectionalDataViewModel
    {
        #region Properties

        public string Name { get; set; }

        private ObservableCollection<BigNumberViewModel> _childViewModels;
        public new ObservableCollection<BigNumberViewModel> ChildViewModels
        {
            get
            {
                return _childViewModels;
            }

            // Each child's view is added to the current View, so View must be set before this, as
            // the constructor does; a null collection throws in the loop.
            set
            {
                _childViewModels = value;
                SetProperty(ref _childViewModels, value, nameof(ChildViewModels));

                foreach (BigNumberViewModel vm in _childViewModels)
                {
                    View.AddBigNumberToView(vm.View);
                }
            }
        }

        private BigNumberViewModel _currentChannel;
        public BigNumberViewModel CurrentChannel
        {
            get
            {
                return _currentChannel;
            }

            // Only DisplayChannel assigns it, and only to an existing child.
            private set
            {
                SetProperty(ref _currentChannel, value, nameof(CurrentChannel));
            }
        }

        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
                SetProperty(ref _title, value, nameof(Title));
            }
        }

        private string _imgFilePath;
        public string ImageFilePath
        {
            get
            {
                return _imgFilePath;
            }

            set
            {
                _imgFilePath = value;
                SetProperty(ref _imgFilePath, value, nameof(ImageFilePath));
            }
        }

        private readonly DelegateCommand _nextChannelCommand;
        private readonly DelegateCommand _previousChannelCommand;
        private readonly DelegateCommand _expandCollapseCommand;

        private bool _isExpanded;
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
            }
        }

        private bool _isVisible;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                _isVisible = value;
                SetProperty(ref _isVisible, value, nameof(IsVisible));
            }
        }

        public bool IsOverlayVisible
        {
            get
            {
                return View.CalibrationOverlay.Visibility == Visibility.Visible;
            }
            set
            {
                // The value is read from and written to the view's overlay and not stored here;
                // the write runs synchronously on the view's dispatcher at Send priority, so
                // callers on other threads return only after the change.
                View.Dispatcher.Invoke(() => View.CalibrationOverlay.Visibility = value ? Visibility.Visible : Visibility.Collapsed, System.Windows.Threading.DispatcherPriority.Send);
            }
        }

        private ExpandedMultiChannelBigNumberView _view;
        public new ExpandedMultiChannelBigNumberView View
        {
            get
            {
                return _view;
            }
            set
            {
                _view = value;
                // Children already present have their views added too; in the constructor View
                // comes first and the ChildViewModels setter adds them instead.
                _view.DataContext = this;

                if (_childViewModels != null)
                {
                    foreach (BigNumberViewModel vm in _childViewModels)
                    {
                        View.AddBigNumberToView(vm.View);
                    }
                }         
            }
        }

        private OverlayViewModel _overlayViewModel;
        public OverlayViewModel OverlayViewModel
        {
            get
            {
                return _overlayViewModel;
            }
            set
            {
                _overlayViewModel = value;
                SetProperty(ref _overlayViewModel, value, nameof(OverlayViewModel));
            }
        }

        public InStreamCalibrationOverlayViewModel CalibrationOverlayViewModel { get; set; }

        public List<IPlotterChannel> InStreamCalibrationChannels { get; set; }

        private bool _calibrationFinished;
        public bool CalibrationFinished
        {
            get
            {
                return _calibrationFinished;
            }
            private set
            {
                // While true, Update skips all calibration work; only
                // SetInStreamCalibrationChannel and ShowInStreamCalibrationOverlay set it to
                // false.
                _calibrationFinished = value;
            }
        }

        private bool _calibrationStarted;
        public bool CalibrationStarted
        {
            get
            {
                return _calibrationStarted;
            }
            private set
            {
                // Once true, later Updates that see progress data do not show the overlay again.
                _calibrationStarted = value;
            }
        }

        public ICommand NextChannelCommand { get { return _nextChannelCommand; } }
        public ICommand PreviousChannelCommand { get { return _previousChannelCommand; } }

        #endregion

        #region Constructors

        public MultiChannelBigNumberViewModel(ObservableCollection<BigNumberViewModel> childViewModels, string name, string plotTitle, 
            Guid plotId, IPlotterComponent comp = null) : base(plotId, PlotType.BigNumber)
        {
            Name = name;
            Title = plotTitle;
            // A null component gives the default icon.
            ImageFilePath = InitializeImagePath(comp);
            // The view is created before ChildViewModels is assigned, because that setter adds
            // each child's view into View.
            View = new ExpandedMultiChannelBigNumberView();

            ChildViewModels = childViewModels;

            OverlayViewModel = new OverlayViewModel();
            CalibrationOverlayViewModel = new InStreamCalibrationOverlayViewModel();

            _nextChannelCommand = new DelegateCommand(DisplayNextChannel, CanGoNext);
            _previousChannelCommand = new DelegateCommand(DisplayPreviousChannel, CanGoPrevious);

            // No calibration is pending at first, so Update does only the base work until
            // SetInStreamCalibrationChannel arms it.
            CalibrationFinished = true;
            CalibrationStarted = false;

            // The children's channel ids are handed to the base class in child order through
            // FillChannelIds.
            List<Guid> list = new List<Guid>();
            foreach(BigNumberViewModel c in _childViewModels)
            {
                list.Add(c.ChannelId);
            }

            FillChannelIds(list);
            // With an empty list, index 0 fails the range check and CurrentChannel stays null.
            DisplayChannel(0);
        }

        //default constructor for xaml usage in external sensors
        public MultiChannelBigNumberViewModel() : base(Guid.NewGuid(), PlotType.BigNumber)
        {
            // This constructor leaves the view, children, commands and overlays unset, so members
            // that use them need the full constructor.
            _isVisible = false;
        }

        #endregion

        #region Public Methods

        private static string BaseImagePath = "/Evrelix.Masterbridge;component/Images/SensorIcons48/";
        /// <summary>
        /// Maps the component's type to a 48-pixel icon under BaseImagePath; several types share a
        /// file, and a null component or an unlisted type gets the default file.
        /// </summary>
        private string InitializeImagePath(IPlotterComponent comp)
        {
            string defaultString = "48_power.png";

            if (comp == null)
            {
                return BaseImagePath + defaultString;
            }

            string imagePath = BaseImagePath;

            switch ((Enums.PlotterComponentType)comp.Type) // Device Type
            {
                case Enums.PlotterComponentType.EMG:
                    imagePath += "48_power.png";
                    break;
                case Enums.PlotterComponentType.Sport:
                case Enums.PlotterComponentType.SIT:
                    imagePath += "48_moxy.png";
                    break;
                case Enums.PlotterComponentType.AIN:
                case Enums.PlotterComponentType.POLAR_H10:
                    imagePath += "48_heart-rate.png";
                    break;
                case Enums.PlotterComponentType.KINEMETRIC:
                case Enums.PlotterComponentType.SENSISTRIDE:
                case Enums.PlotterComponentType.FreeMotion:
                case Enums.PlotterComponentType.J2:
                    imagePath += "48_power.png";
                    break;
                case Enums.PlotterComponentType.CorScience:
                    imagePath += "48_hand-dynamometer.png";
                    break;
                case Enums.PlotterComponentType.COSMED:
                    imagePath += "48_v02-master.png";
                    break;

                case Enums.PlotterComponentType.Biostamp:
                    imagePath += "48_portable-workout-sensor.png";
                    break;

                default:
                    imagePath += defaultString;
                    break;
            }

            return imagePath;
        }

        public void DisplayChannel(int channelIndex)
        {
            // Out-of-range indices are ignored, so stepping past either end leaves the current
            // channel unchanged.
            if (channelIndex >= 0 && channelIndex < ChildViewModels.Count)
            {
                CurrentChannel = ChildViewModels[channelIndex];
            }
        }

        public bool CanGoNext(object commandParameter)
        {
            // With three children and the current one at index 2, this returns false; with no
            // current channel IndexOf gives -1, so any non-empty list returns true.
            if (ChildViewModels.IndexOf(CurrentChannel) == ChildViewModels.Count-1)
            {
                return false;
            }
            return true;
        }

        public bool CanGoPrevious(object commandParameter)
        {
            // A null current channel gives -1, so this returns true; the previous step then asks
            // for index -2, which DisplayChannel ignores.
            if (ChildViewModels.IndexOf(CurrentChannel) == 0)
            {
                return false;
            }
            return true;
        }

        public void DisplayNextChannel(object commandParameter)
        {
           // For example, with the current child at index 1 of 3, the child at index 2 is
           // selected.
           DisplayChannel(ChildViewModels.IndexOf(CurrentChannel) + 1);
        }

        public void DisplayPreviousChannel(object commandParameter)
        {
            DisplayChannel(ChildViewModels.IndexOf(CurrentChannel) - 1);
        }

        public override void SetValue(Guid chanId)
        {
            // Every child with that id gets the value; the child's timer shows it on its next
            // tick.
            foreach (BigNumberViewModel vm in ChildViewModels)
            {
                if (vm.ChannelId == chanId)
                {
                    vm.NumberValue = NumberValues[vm.ChannelId];
                }
            }
        }

        #region In Stream Calibration

        public override void Update()
        {
            // The base update runs first, and calibration polling follows only while calibration
            // is unfinished.
            base.Update();
            if (!CalibrationFinished)
            {
                UpdateInStreamCalibration();
            }
        }

        public void UpdateInStreamCalibration()
        {
            // An empty series is the default, so a progress channel that is absent from the depot
            // leaves the overlay untouched.
            XyDataSeries<double, double> progress = new XyDataSeries<double, double>();

            //find channel for overlay information
            if (dataDepot.ChannelGuids.Contains(CalibrationOverlayViewModel.CalibrationChannelGuid))
            {
                progress = dataDepot.GetDataSeries(CalibrationOverlayViewModel.CalibrationChannelGuid);
            }

            //if we've gotten values, then update overlay
            if (progress.YValues.Count > 0)
            {
                // The overlay is shown only once, on the first Update that finds progress data.
                if(CalibrationStarted == false)
                {
                    ShowInStreamCalibrationOverlay();
                }
                // The latest progress value is floored to a whole percent, so 73.9 shows as 73.
                CalibrationOverlayViewModel.CalibrationPercentage = (int)Math.Floor(progress.LatestYValue.ToDouble());
            }

            //we want to check all the channels are getting data
            foreach (Guid chan in ChannelIds)
            {
                // Only this plot's channels that are also calibration channels, present in the
                // depot and holding at least one value end calibration; the first match hides the
                // overlay and stops the loop. InStreamCalibrationChannels is non-null here because
                // only SetInStreamCalibrationChannel clears CalibrationFinished.
                if (InStreamCalibrationChannels.Where(c => c.Guid == chan).Count() > 0)
                {
                    if (dataDepot.ChannelGuids.Any(id => id == chan))
                    {
                        //if we have data on the channel then remove the cal overlay
                        if (dataDepot.GetDataSeries(chan).YValues.Count > 0)
                        {
                            HideInStreamCalibrationOverlay();
                            return;
                        }
                    }
                }
            }
        }

        public void SetInStreamCalibrationChannel(List<IPlotterChannel> channelGuid, Guid progressGuid)
        {
            // Clearing both flags arms calibration, and the next Update starts polling the
            // progress channel; the overlay appears only after progress data arrives.
            CalibrationStarted = false;
            CalibrationFinished = false; //so in update in this viewmodel we start cal updating
            InStreamCalibrationChannels = channelGuid;
            CalibrationOverlayViewModel.CalibrationChannelGuid = progressGuid;
        }

        /// <summary>
        /// Uses View.InStreamCalibrationOverlay to display while calibrating is true
        /// </summary>
        public void ShowInStreamCalibrationOverlay()
        {
            // Started is set first so later Updates do not show the overlay again.
            CalibrationStarted = true;
            CalibrationFinished = false;
            OverlayViewModel.Show(CalibrationOverlayViewModel);
            IsOverlayVisible = true;
        }

        public void HideInStreamCalibrationOverlay()
        {
            OverlayViewModel.Hide();
            CalibrationOverlayViewModel.HideCalibrationOverlay();
            IsOverlayVisible = false; //hidden by the OverlayViewModel.Hide call
            // Polling stops here; another SetInStreamCalibrationChannel call is needed to arm it
            // again.
            CalibrationFinished = true;
        }

        #endregion

        public void SetUpdateTimerOn()
        {
            foreach (BigNumberViewModel bnvm in ChildViewModels)
            {
                // Each child starts its own timer; the children tick independently of one another.
                bnvm.SetUpdateTimerOn();
            }
        }

        public void SetUpdateTimerOff()
        {
            foreach (BigNumberViewModel bnvm in ChildViewModels)
            {
                bnvm.SetUpdateTimerOff();
            }
        }

        public override void UpdatePost()
        {
            foreach (BigNumberViewModel child in ChildViewModels)
            {
                // Each child switches to 50 ms ticks before the base post update runs.
                child.SetPostMode();
            }

            base.UpdatePost();
        }


        #endregion
    }
}
