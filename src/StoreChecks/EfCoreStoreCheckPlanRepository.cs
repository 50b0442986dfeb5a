/*
 * Reads StoreCheckPlan rows through Entity Framework Core in the same shape as the job repository.
 * GetListAsync and GetCountAsync share ApplyFilter, so list and count see the same rows. The list
 * adds optional eager loading, sorting and paging; the count runs on the DbSet, so it reports
 * every match rather than one page. No clock is read, so results depend only on stored data and
 * arguments.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Jalrinix.SparePartManagement.StoreChecks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using System.Linq.Dynamic.Core;

namespace Jalrinix.SparePartManagement.StoreChecks
{
    public class EfCoreStoreCheckPlanRepository : EfCoreRepository<ISparePartManagementDbContext, StoreCheckPlan, Guid>, IStoreCheckPlanRepository
    {
        public EfCoreStoreCheckPlanRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {

        }

        /// <summary>
        /// Detailed reads always apply IncludeDetails(true), regardless of any caller flag.
        /// </summary>
        public override async Task<IQueryable<StoreCheckPlan>> WithDetailsAsync()
        {
            var query = await GetQueryableAsync();
            return query.IncludeDetails(true);/*添加详细查询*/
        }
        public async Task<List<StoreCheckPlan>> GetListAsync(
            string filterText = null,
            DateTime?dateBeginMin = null,
            DateTime?dateBeginMax = null,
            StoreCheckPlanType?planType = null,
            StoreCheckPlanStatus?status = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            bool includeDetails = false,
            CancellationToken cancellationToken = default)
        {
            var query = await GetQueryableAsync();
            // The steps run in order: filter, include, sort, then page. A blank sorting uses the
            // StoreCheckPlanConsts default. skipCount 0 with maxResultCount int.MaxValue returns
            // the whole filtered set.
            return await ApplyFilter(query, filterText,dateBeginMin,dateBeginMax,planType,status)
                    .IncludeDetails(includeDetails)
                    .OrderBy(string.IsNullOrWhiteSpace(sorting) ? StoreCheckPlanConsts.GetDefaultSorting(false) : sorting)
                    .PageBy(skipCount, maxResultCount)
                    .ToListAsync(cancellationToken);
        }

        public async Task<long> GetCountAsync(
            string filterText = null,
            DateTime?dateBeginMin = null,
            DateTime?dateBeginMax = null,
            StoreCheckPlanType?planType = null,
            StoreCheckPlanStatus?status = null,
            CancellationToken cancellationToken = default)
        {
            // This uses the same filters without includes, sort or paging, so the count equals the
            // total behind all pages.
            var query = await GetDbSetAsync();
            return await ApplyFilter(query, filterText,dateBeginMin,dateBeginMax,planType,status)
                    .LongCountAsync(GetCancellationToken(cancellationToken));
        }

        protected virtual IQueryable<StoreCheckPlan> ApplyFilter(
            IQueryable<StoreCheckPlan> query,
            string filterText,
            DateTime?dateBeginMin = null,
            DateTime?dateBeginMax = null,
            StoreCheckPlanType?planType = null,
            StoreCheckPlanStatus?status = null,
            string description = null)
        {
            // Free text keeps a plan whose Name, Cron or Description contains it. For example,
            // "daily" keeps a plan whose Name has it even if its Cron does not. The remaining
            // criteria narrow further with AND, and both dateBegin bounds are inclusive.
            return query
                    .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.Name.Contains(filterText) || e.Cron.Contains(filterText) || e.Description.Contains(filterText))
                    .WhereIf(dateBeginMin.HasValue, e => e.DateBegin >= dateBeginMin.Value)
                    .WhereIf(dateBeginMax.HasValue, e => e.DateBegin <= dateBeginMax.Value)
                    .WhereIf(planType.HasValue, x => x.PlanType == planType.Value)
                    .WhereIf(status.HasValue, x => x.Status == status.Value)
                    .WhereIf(!string.IsNullOrWhiteSpace(description), e => e.Description.Contains(description));
        }
    }
}
