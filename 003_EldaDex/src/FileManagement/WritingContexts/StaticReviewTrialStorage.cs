/*
 * Keeps one trial's current state together with the directory data it was loaded with, and
 * replaces the trial rather than changing it. GetStorage loads the trial asynchronously, builds
 * directory data linked to the file system for the same trial id, and constructs the storage. Each
 * later update goes through the private setter, so property-change listeners are notified.
 */
using System.Threading.Tasks;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.RepoManagement;
using EldaDex.API.Transforms;
using EldaDex.Models;
using EldaDex.Utility;
using IxdaVik.BaseClasses;
using Microsoft.EntityFrameworkCore;

namespace EldaDex.FileManagement.WritingContexts
{
    public class StaticReviewTrialStorage : PropertyChangedBase
    {
        private RefreshStaticReview _refreshStaticReview;
        private MasterBridgeTrial _trial;

        public StaticReviewTrialStorage(MasterBridgeTrial startingTrial, TrialDirectoryData mutableTrialInfo)
        {
            _trial = startingTrial;
            GenericFileCollection = mutableTrialInfo;
            _refreshStaticReview = new(this);

            // GenericFileCollection must already be assigned here, because the refresh consumer is
            // registered through its event marker manager.
            GenericFileCollection.EventMarkerSubManager.AddConsumer(_refreshStaticReview);
        }

        public TrialDirectoryData GenericFileCollection { get; }
        public MasterBridgeTrial Trial 
        {
            get => _trial;
            private set => SetProperty(ref _trial, value);
        }

        /// <summary>
        /// Rebuilds the trial by feeding one builder first from the current trial and then from the
        /// directory data, then swaps in the built result.
        /// </summary>
        public void RefreshTrialInfo()
        {
            var builder = new MasterBridgeTrial.TrialBuilder();
            Trial.Inform(builder);
            GenericFileCollection.AddInfo(builder);

            Trial = builder.Build();
        }

        public static async Task<StaticReviewTrialStorage> GetStorage(IDynamicDbContextFactory<FileManagementContext> contextFactory, RepositoryManager repoManager, int trialId)
        {
            (bool jsonUpToDate, MasterBridgeTrial trial) = await DbMasterBridgeTrialFactory.LoadInstanceAsync(contextFactory, repoManager, trialId);

            // The loader's flag saying whether the stored JSON is up to date is passed into the
            // new directory data.
            return new StaticReviewTrialStorage(trial, GetWritingContext(contextFactory, repoManager, trialId, jsonUpToDate));
        }

        private static TrialDirectoryData GetWritingContext(IDynamicDbContextFactory<FileManagementContext> contextFactory, RepositoryManager repoManager, int trialId, bool jsonLoaded)
        {
            var mutableTrialInfo = new TrialDirectoryData(jsonLoaded);
            mutableTrialInfo.AttachFileSystem(contextFactory, repoManager, trialId);
            return mutableTrialInfo;
        }

        /// <summary>
        /// Replaces the trial with the one the directory data derives from the current trial and
        /// the transform output.
        /// </summary>
        public void AddShpf(TrialTransformOutput transformOutput)
        {
            Trial = GenericFileCollection.GenerateAddShpf(Trial, transformOutput);
        }
    }
}
