/*
 * MiniProfiler storage that keeps at most one profiler per WCF InstanceContext, in that context's
 * item table under the key ":mini-profiler:". Save overwrites any profiler the context already
 * held, and Load returns the stored one whatever id is asked for. Listing and viewed/unviewed
 * tracking do nothing and return empty lists, and the async methods call their synchronous
 * counterparts and return completed tasks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using StackExchange.Profiling;
using StackExchange.Profiling.Storage;

namespace Alrinor.Spider.BusinessCenter.Utils.WcfBehaviors.MiniProfiler
{
    public class WcfRequestInstanceStorage : IAsyncStorage
    {
        public List<Guid> GetUnviewedIds(string user)
        {
            return new List<Guid>();
        }

        public Task<IEnumerable<Guid>> ListAsync(int maxResults, DateTime? start = null, DateTime? finish = null,
            ListResultsOrder orderBy = ListResultsOrder.Descending)
        {
            return Task.FromResult(List(maxResults, start, finish, orderBy));
        }

        /// <inheritdoc />
        public StackExchange.Profiling.MiniProfiler Load(Guid id)
        {
            // Current is null when there is no OperationContext or InstanceContext; otherwise it
            // attaches an empty item table if none exists, so a Load before any Save finds no
            // entry and returns null.
            var wcfInstanceContext = WcfInstanceContext.Current;
            if (wcfInstanceContext == null)
            {
                return null;
            }

            // the memory storage would mark the item as viewed, we will just mirror here.
            var miniProfiler = wcfInstanceContext.Items[":mini-profiler:"] as StackExchange.Profiling.MiniProfiler;
            if (miniProfiler != null)
            {
                miniProfiler.HasUserViewed = true;
            }

            return miniProfiler;
        }

        public void Save(StackExchange.Profiling.MiniProfiler profiler)
        {
            // With no InstanceContext available, the profiler is dropped without error.
            var wcfInstanceContext = WcfInstanceContext.Current;
            if (wcfInstanceContext == null)
            {
                return;
            }

            wcfInstanceContext.Items[":mini-profiler:"] = profiler;
        }

        public Task SaveAsync(StackExchange.Profiling.MiniProfiler profiler)
        {
            Save(profiler);
            return Task.CompletedTask;
        }

        public Task<StackExchange.Profiling.MiniProfiler> LoadAsync(Guid id)
        {
            return Task.FromResult(Load(id));
        }

        public Task SetUnviewedAsync(string user, Guid id)
        {
            return Task.CompletedTask;
        }

        public Task SetViewedAsync(string user, Guid id)
        {
            return Task.CompletedTask;
        }

        public Task<List<Guid>> GetUnviewedIdsAsync(string user)
        {
            return Task.FromResult(new List<Guid>());
        }

        public void SetUnviewed(string user, Guid id)
        { }

        public void SetViewed(string user, Guid id)
        { }

        /// <summary>
        /// Always empty, so ListAsync and any other caller that lists ids gets nothing back.
        /// </summary>
        public IEnumerable<Guid> List(int maxResults, DateTime? start = null, DateTime? finish = null,
            ListResultsOrder orderBy = ListResultsOrder.Descending)
        {
            return new List<Guid>();
        }
    }

}
