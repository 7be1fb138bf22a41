/*
 * Builds an unsaved deep copy of a Trial for another FileManagementContext. Tags and application
 * versions are found or created through the context, while components, channels and transforms are
 * rebuilt in memory. Each copied object is cached in a dictionary by its source id, so shared
 * parents, inputs and versions each map to one copy. Components are copied before channels because
 * each channel is attached to its copied component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using FileReader.Shpf.Builder.Interfaces;

namespace Evrelix.FileManager.FileManagement.Extensions;

public static class TrialExtensions
{
    /// <summary>
    /// Keeps the source trial's Guid.
    /// </summary>
    public static async Task<Trial> CreateCopyAsync(this Trial trial, FileManagementContext context)
    {
        return await trial.CreateCopyAsync(context, trial.Guid);
    }

    /// <summary>
    /// Starts with empty caches, so no versions or tags are shared with other copies.
    /// </summary>
    public static async Task<Trial> CreateCopyAsync(this Trial trial, FileManagementContext context, Guid trialGuid)
    {
        return await trial.CreateCopyAsync(context, trialGuid, new Dictionary<int, ApplicationVersion>(),
            new Dictionary<int, Tag>());
    }

    /// <summary>
    /// Callers copying several trials can pass the same dictionaries, so each source tag or version
    /// id maps to one object.
    /// </summary>
    public static async Task<Trial> CreateCopyAsync(this Trial trial, FileManagementContext context, Guid trialGuid,
        Dictionary<int, ApplicationVersion> newAppVersions, Dictionary<int, Tag> newTags)
    {
        var copiedTrial = new Trial(trial.Name, trialGuid,
            trial.CollectionDate, trial.TriggerSetting);
        copiedTrial.Comments = trial.Comments;

        foreach (var tag in trial.Tags)
        {
            copiedTrial.AddTag(await CheckIfExistsIfNotAdd(tag.TagId, newTags,
                context.FindOrCreateTagAsync(tag.Type, tag.Name)));
        }

        copiedTrial.SetCollectionLength(trial.CollectionLength);
        // Ordering by ShpfFileId fixes the order in which shared components and channels are first
        // copied and files are added.
        await CopyShpfFiles(copiedTrial, context, newAppVersions, trial.ShpfFiles.OrderBy(s => s.ShpfFileId).ToArray());
        foreach (var file in trial.GenericFiles)
        {
            copiedTrial.AddGenericFile(file.FileName, file.FileType);
        }

        return copiedTrial;
    }

    public static async Task CopyShpfFiles(Trial copiedTrial, FileManagementContext context,
        Dictionary<int, ApplicationVersion> newAppVersions, ShpfFile[] orderedFiles)
    {
        // Must run before CopyChannels, which looks up each channel's copied component.
        var copiedComps = CopyComponents(orderedFiles);
        var copiedChans = CopyChannels(orderedFiles, copiedComps);

        foreach (var file in orderedFiles)
        {
            var comps = new List<Component>();
            var chans = new List<Channel>();
            foreach (var comp in file.Components)
            {
                comps.Add(copiedComps[comp.ComponentId]);
            }

            foreach (var chan in file.Channels)
            {
                // A channel not reached through the file's components or a transform input would
                // throw KeyNotFoundException here.
                chans.Add(copiedChans[chan.ChannelId]);
            }

            var appVersion = file.ApplicationVersion;

            // Files sharing a source AppVersionId get the same instance, which matches the unique
            // Version and ApplicationType index.
            var newAppVersion = await CheckIfExistsIfNotAdd(appVersion.AppVersionId, newAppVersions,
                context.FindOrCreateAppVersionAsync(appVersion.ApplicationType, appVersion.Version));

            copiedTrial.AddShpfFile(file.FileName, newAppVersion,
                comps, chans);
        }
    }

    /// <summary>
    /// Wraps the lookup so that a null result falls back to generateNew(toAdd), then caches the
    /// result as the other overload does.
    /// </summary>
    private static Task<T> CheckIfExistsIfNotAdd<T>(T toAdd, int id, Dictionary<int, T> newValues, Task<T> tryToFind, Func<T, T> generateNew)
    {
        var getValueToAdd = async () =>
        {
            var found = await tryToFind;
            return found ?? generateNew(toAdd);
        };
        return CheckIfExistsIfNotAdd(id, newValues, getValueToAdd());
    }

    private static async Task<T> CheckIfExistsIfNotAdd<T>(int id, Dictionary<int, T> newValues,
        Task<T> tryToFindOrGenerateNew)
    {
        // A cached id returns the earlier result; otherwise the awaited value is stored, even if
        // it is null.
        if (newValues.ContainsKey(id))
        {
            return newValues[id];
        }

        newValues.Add(id, await tryToFindOrGenerateNew);
        return newValues[id];
    }

    private static Dictionary<int, Channel> CopyChannels(IEnumerable<ShpfFile> files,
        Dictionary<int, Component> copiedComps)
    {
        var copiedChans = new Dictionary<int, Channel>();
        var copiedTransforms = new Dictionary<int, Transform>();

        foreach (var file in files)
        {
            foreach (var comp in file.Components)
            {
                foreach (var chan in comp.Channels)
                {
                    CopyChannel(chan);
                }
            }
        }

        return copiedChans;

        Channel CopyChannel(Channel c)
        {
            if (copiedChans.ContainsKey(c.ChannelId))
            {
                return copiedChans[c.ChannelId];
            }

            // The owning component was copied by CopyComponents, so this lookup finds it.
            var parentComp = copiedComps[c.Component.ComponentId];
            new Channel.DbChannelBuilder();
            // The builder is filled from the source channel, then its SourceTransform is swapped
            // for the copy, so the new channel refers to the copied transform.
            var newChan = parentComp.AddChannel(new LamdaInformer<Channel.DbChannelBuilder>(builder =>
            {
                c.Inform(builder);
                if (c.SourceTransform != null)
                {
                    builder.SourceTransform = CopyTransform(c.SourceTransform);
                }
            }));
            // The channel is cached only after creation, so a later request for the same id
            // returns this channel.
            copiedChans.Add(c.ChannelId, newChan);
            return newChan;
        }

        // Input channels are copied first; e.g. for a channel derived from transform T with inputs
        // A and B, copying T first copies A and B.
        Transform CopyTransform(Transform t)
        {
            if (copiedTransforms.ContainsKey(t.TransformId))
            {
                return copiedTransforms[t.TransformId];
            }

            var channels = new List<Channel>();
            foreach (var chan in t.InputChannels)
            {
                channels.Add(CopyChannel(chan));
            }

            var newTransform = new Transform(t.TransformType, channels);
            foreach (var transformParameter in t.Parameters)
            {
                newTransform.AddParameter(transformParameter.ParameterType, transformParameter.Value);
            }

            copiedTransforms.Add(t.TransformId, newTransform);
            return newTransform;
        }
    }

    private static Dictionary<int, Component> CopyComponents(IEnumerable<ShpfFile> files)
    {
        var copiedComps = new Dictionary<int, Component>();

        foreach (var file in files)
        {
            foreach (var comp in file.Components)
            {
                CopyComponent(comp);
            }
        }

        return copiedComps;

        Component CopyComponent(Component c)
        {
            if (copiedComps.ContainsKey(c.ComponentId))
            {
                return copiedComps[c.ComponentId];
            }

            var newCompBuilder = new Component.DbComponentBuilder();
            c.InformNoChannels(newCompBuilder);
            Component newComp = null;
            // Parents are copied recursively before the child is built; a parent shared by two
            // components, e.g. id 7, is copied once.
            if (c.ParentComponents == null)
            {
                newComp = newCompBuilder.BuildImmutable();
            }
            else
            {
                var copiedParentComps = new List<Component>();
                foreach (var parent in c.ParentComponents)
                {
                    copiedParentComps.Add(CopyComponent(parent));
                }

                newComp = newCompBuilder.BuildImmutable(copiedParentComps);
            }

            copiedComps.Add(c.ComponentId, newComp);

            return newComp;
        }
    }
}
