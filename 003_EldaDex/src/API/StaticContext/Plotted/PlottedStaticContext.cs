/*
 * Static review context that shows a stored trial in the plotter and ties it to the trial's file
 * writers. The constructor only caches the file collection and its writers. ConfigureAsync sets up
 * the plotter and writers, DisplayAsync opens the writers and draws the plots, SaveAsync saves,
 * and DisposeAsync tears everything down, including the trial itself. DisplayAsync opens the
 * writers that SaveAsync and DisposeAsync use, so it has to run before them. All methods do their
 * work synchronously and return completed tasks.
 */
using EldaDex.API.Transforms;
using EldaDex.FileManagement.WritingContexts;
using EldaDex.Utility;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SolmeLix.Bridge;

namespace EldaDex.API.StaticContext.Plotted
{
    internal class PlottedStaticContext : IStaticContext
    {
        private readonly ModuleCollection _moduleCollection;
        private readonly StaticReviewTrialStorage _trial;

        private readonly TrialDirectoryData _genericFileManager;
        private readonly FileWriterCollection _fileWriters;

        public PlottedStaticContext(ModuleCollection moduleCollection, StaticReviewTrialStorage trialStorage)
        {
            _moduleCollection = moduleCollection;
            _trial = trialStorage;

            _genericFileManager = trialStorage.GenericFileCollection;
            // The writer collection is fetched once here, so Open, Save, Close and Dispose all act
            // on the same instance.
            _fileWriters = trialStorage.GenericFileCollection.GetFileWriterCollection();
        }

        public Task ConfigureAsync()
        {
            _genericFileManager.ConfigurePlotter(_moduleCollection.Plotter);
            _moduleCollection.Plotter.ConfigurePlotter(_trial.Trial.Components, EvrelixParameters.Instance.PlotterUserControlContainer);

            _genericFileManager.ConfigureWriters(_moduleCollection.FileUtility);

            return Task.CompletedTask;
        }

        public Task DisplayAsync()
        {
            // The writers are opened before any plot initialization, so they are ready when the
            // trial data is loaded into the file collection below.
            _fileWriters.Open();

            Grid plotterGram = EvrelixParameters.Instance.PlotterUserControlContainer;
            // Dispatcher.Invoke runs this synchronously on the container's UI thread, and the
            // plots are displayed only after it returns.
            plotterGram.Dispatcher.Invoke(() => _genericFileManager.InitializePlotConfig(_trial.Trial));
            _moduleCollection.Plotter.DisplayStaticPlots(_trial.Trial, plotterGram);
            var staticTransformProcessor = new StaticTransformProcessor(_trial.Trial);
            // One processor instance is shared by the event marker manager and the plotter, so
            // both work from the same transform results on the trial.
            _genericFileManager.EventMarkerSubManager.AddProducer(staticTransformProcessor);
            _moduleCollection.Plotter.AddTransformProcessor(staticTransformProcessor);
            plotterGram.Dispatcher.Invoke(() => _genericFileManager.InitializeFromTrial(_trial.Trial));

            return Task.CompletedTask;
        }

        public Task SaveAsync()
        {
            _fileWriters.Save();

            return Task.CompletedTask;
        }

        public System.Threading.Tasks.ValueTask DisposeAsync()
        {
            // The file manager is unsubscribed before the writers are closed and the trial is
            // disposed, and the plotter is cleaned last; the trial belongs to this context and
            // cannot be used after disposal.
            _genericFileManager.Unsubscribe();
            _fileWriters.Close();
            _fileWriters.Dispose();
            _trial.Trial.Dispose();
            _moduleCollection.Plotter.CleanUp();

            return new System.Threading.Tasks.ValueTask(Task.CompletedTask);
        }
    }
}
