/*
 * Serves paged, sorted and filtered trial rows and grid summaries to a DevExpress virtual grid
 * from the file-management database. GetTrialsAsync turns the grid's sort names into database
 * property names and builds one query that includes tags, files, components and channels. It
 * applies the grid filter, then the search filter and any enabled rules, then pages the result and
 * projects each row to TrialDto. Each fetch runs on a worker thread with its own context. When the
 * factory's connection string changes, the service raises ReloadTrials so listeners can fetch
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Data.Extensions;
using DevExpress.Data.Filtering;
using DevExpress.Mvvm.Xpf;
using DevExpress.Xpf.Data;
using Microsoft.EntityFrameworkCore;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.Model.TrialSelection;
using Plot_and_Store.Utility.Filters.TrialSelection;

namespace Plot_and_Store.Service.TrialSelection
{
    public class TrialSelectorService
    {
        private readonly Evrelix.FileManager.Context.IDynamicDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext> _contextFactory;

        /// <summary>
        /// Raised each time the context factory reports a connection string change.
        /// </summary>
        public event EventHandler? ReloadTrials;

        public TrialSelectorService(Evrelix.FileManager.Context.IDynamicDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext> contextFactory)
        {
            _contextFactory = contextFactory;

            // The weak subscription keeps the factory's event from holding this service alive.
            WeakEventManager<Evrelix.FileManager.Context.IDynamicDbContextFactory<Evrelix.FileManager.FileManagement.Context.FileManagementContext>, EventArgs>
                .AddHandler(contextFactory, "ConnectionStringChanged", OnDbConnectionStringChanged);
        }

        public Task<FetchRowsResult> GetTrialsAsync(FetchPageAsyncArgs args, TrialFilter filter)
        {
            return Task.Run(() =>
            {
                // DevExpress will pass in the sort order names from the view objects
                // but we need to sort the view object based on the database object properties.
                // Since the view object property names are practically the same as the 
                // db object property names, we just need to convert the property names.
                ConvertToDbObjectPropertyNames(args.SortOrder);

                // The context is disposed when the lambda returns, so the query must be run with
                // ToArray before that point.
                using var context = _contextFactory.CreateDbContext();
                // AsSplitQuery loads the included collections in separate SQL queries instead of
                // one large join. TrialId gives SortBy a unique fallback key, so Skip and Take
                // page through a stable order.
                var trialQuery = context.Trials
                                        .Include(t => t.Tags)
                                        .Include(t => t.ShpfFiles)
                                        .ThenInclude(s => s.Components)
                                        .ThenInclude(c => c.Channels)
                                        .AsSplitQuery()
                                        .SortBy(args.SortOrder, nameof(Evrelix.FileManager.FileManagement.Model.Trial.TrialId))
                                        .Where(MakeFilterExpression((CriteriaOperator)args.Filter));
                
                // The extra filters run after the grid's filter and before paging, so Skip and
                // Take count only rows that pass every filter.
                ApplyFiltersToQuery(ref trialQuery, filter);
                trialQuery = trialQuery.Skip(args.Skip)
                                    .Take(args.Take);

                // The projection is built as an expression tree that calls the TrialDto
                // constructor taking a Trial, so the query provider receives a constructor
                // expression rather than a compiled delegate.
                var parameter = System.Linq.Expressions.Expression.Parameter(typeof(Evrelix.FileManager.FileManagement.Model.Trial), "t");
                var trialDtos = trialQuery.Select(System.Linq.Expressions.Expression.Lambda<Func<Evrelix.FileManager.FileManagement.Model.Trial, TrialDto>>(
                     System.Linq.Expressions.Expression.New(typeof(TrialDto).GetConstructor(new[] { typeof(Evrelix.FileManager.FileManagement.Model.Trial) })!, parameter), parameter)).ToArray();

                // The array of rows is converted to the grid's fetch result.
                return (FetchRowsResult)trialDtos;
            });
        }

        // Intended to be used as a callback for GridControl.FetchSummaries
        public Task<object[]> GetSummariesAsync(GetSummariesAsyncArgs args)
        {
            return Task.Run(() =>
            {
                // Only the grid's filter criteria narrow the summaries; the search filter and
                // rules used in GetTrialsAsync are not applied here.
                using var context = _contextFactory.CreateDbContext();

                // Make sure to only get summaries based on the current filter
                return context.Trials.Where(MakeFilterExpression((CriteriaOperator)args.Filter))
                                     .GetSummaries(args.Summaries);
            });
        }

        private static void ApplyFiltersToQuery(ref IQueryable<Evrelix.FileManager.FileManagement.Model.Trial> trialQuery, TrialFilter filter)
        {
            // The search filter is always applied. Filter rules are applied only when
            // IsFilterEnabled is set, each one narrowing the query left by the one before it.
            trialQuery = filter.SearchFilter.ApplyFilter(trialQuery);

            if (filter.IsFilterEnabled)
            {
                foreach (var filterRule in filter.FilterRules)
                {
                    trialQuery = filterRule.ApplyFilter(trialQuery);
                }
            }
        }

        private void OnDbConnectionStringChanged(object? sender, EventArgs e)
        {
            ReloadTrials?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Maps TrialDto names to Trial names. Both collection-length properties map to the single
        /// CollectionLength property, so sorting by either sorts on the same value.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string?> _trialDtoToDbPropertyNames = new Dictionary<string, string?>
        {
            { nameof(TrialDto.TrialId), nameof(Evrelix.FileManager.FileManagement.Model.Trial.TrialId) },
            { nameof(TrialDto.Name), nameof(Evrelix.FileManager.FileManagement.Model.Trial.Name) },
            { nameof(TrialDto.Comments), nameof(Evrelix.FileManager.FileManagement.Model.Trial.Comments) },

            { nameof(TrialDto.CollectionDate), nameof(Evrelix.FileManager.FileManagement.Model.Trial.CollectionDate) },
            { nameof(TrialDto.CollectionLengthDouble), nameof(Evrelix.FileManager.FileManagement.Model.Trial.CollectionLength) },
            { nameof(TrialDto.CollectionLengthString), nameof(Evrelix.FileManager.FileManagement.Model.Trial.CollectionLength) },
            { nameof(TrialDto.ComponentCount), nameof(Evrelix.FileManager.FileManagement.Model.Trial.ComponentCount) },
            { nameof(TrialDto.ChannelCount), nameof(Evrelix.FileManager.FileManagement.Model.Trial.ChannelCount) },
        };

        private static void ConvertToDbObjectPropertyNames(SortDefinition[] sortDefinitions)
        {
            // The array is rewritten in place, so the caller's args.SortOrder afterwards holds
            // database names. For example, a descending sort on CollectionLengthString becomes a
            // descending sort on CollectionLength.
            for (int i = 0; i < sortDefinitions.Length; ++i)
            {
                var oldSort = sortDefinitions[i];
                // A name with no mapping throws rather than passing through, so a grid column that
                // is missing from the map cannot be sorted.
                var newPropertyName = ConvertTrialDtoToDbPropertyName(oldSort.PropertyName)
                    ?? throw new InvalidOperationException($"Could not convert {nameof(TrialDto)} property to {nameof(Evrelix.FileManager.FileManagement.Model.Trial)} property: \"{nameof(TrialDto)}.{oldSort.PropertyName}\"");
                sortDefinitions[i] = new SortDefinition(newPropertyName, oldSort.Direction);
            }
        }

        private static string? ConvertTrialDtoToDbPropertyName(string propertyName)
        {
            if (_trialDtoToDbPropertyNames.TryGetValue(propertyName, out string? dbPropertyName))
            {
                return dbPropertyName;
            }
            else if (_trialDtoToDbPropertyNames.Values.Contains(propertyName))
            {
                return propertyName;
            }
            else
            {
                // Null means there is no mapping; the caller turns it into an exception.
                return null;
            }
        }

        private static System.Linq.Expressions.Expression<Func<Evrelix.FileManager.FileManagement.Model.Trial, bool>> MakeFilterExpression(CriteriaOperator filter)
        {
            // Turns DevExpress grid criteria into a LINQ predicate over Trial that EF Core can
            // translate. A new converter is created on each call.
            return new GridFilterCriteriaToExpressionConverter<Evrelix.FileManager.FileManagement.Model.Trial>().Convert(filter);
        }
    }
}
