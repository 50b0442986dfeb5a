/*
 * Reads StoreCheckJob rows through Entity Framework Core for the ABP repository layer.
 * GetListAsync and GetCountAsync both pass their criteria through ApplyFilter, so a page and its
 * total count cover the same rows. The list adds eager loading, sorting and paging, while the
 * count runs on the bare DbSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.Timing;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Specifications;
using Jalrinix.SparePartManagement.StoreCheckJobs;
using System.Linq.Dynamic.Core;

namespace Jalrinix.SparePartManagement.StoreCheckJobs
{
    public class EfCoreStoreCheckJobRepository : EfCoreRepository<ISparePartManagementDbContext, StoreCheckJob, Guid>, IStoreCheckJobRepository
    {
        /// <summary>
        /// ApplyFilter dereferences this on every call, so list and count queries need it set.
        /// </summary>
        public IClock Clock { get; set; }

        public EfCoreStoreCheckJobRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {

        }

        /// <summary>
        /// Detailed reads always eager-load Plan and Room, whatever flag a caller would pass.
        /// </summary>
        public override async Task<IQueryable<StoreCheckJob>> WithDetailsAsync()
        {
            var query = await GetQueryableAsync();
            return query.IncludeDetails(true);/*添加详细查询*/
        }
        public async Task<List<StoreCheckJob>> GetListAsync(
            string filterText = null,
            Guid?planId = null,
            Guid?roomId = null,
            DateTime?dateBeginMin = null,
            DateTime?dateBeginMax = null,
            DateTime?dateEndMin = null,
            DateTime?dateEndMax = null,
            StoreCheckJobStatus?status = null,
            bool?expired = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            bool includeDetails = false,
            CancellationToken cancellationToken = default)
        {
            var query = await GetQueryableAsync();
            // The steps run in order: filter, include, sort, then page, so Skip and Take cut an
            // already ordered result. A blank sorting falls back to the StoreCheckJobConsts
            // default. With skipCount 20 and maxResultCount 10, rows 21–30 come back; the defaults
            // return everything.
            return await ApplyFilter(query, filterText,planId,roomId,dateBeginMin,dateBeginMax,dateEndMin,dateEndMax,status,expired)
                    .IncludeDetails(includeDetails)
                    .OrderBy(string.IsNullOrWhiteSpace(sorting) ? StoreCheckJobConsts.GetDefaultSorting(false) : sorting)
                    .PageBy(skipCount, maxResultCount)
                    .ToListAsync(cancellationToken);
        }

        public async Task<long> GetCountAsync(
            string filterText = null,
            Guid?planId = null,
            Guid?roomId = null,
            DateTime?dateBeginMin = null,
            DateTime?dateBeginMax = null,
            DateTime?dateEndMin = null,
            DateTime?dateEndMax = null,
            StoreCheckJobStatus?status = null,
            bool?expired = null,
            CancellationToken cancellationToken = default)
        {
            // This uses the same filters but no includes, sort or paging, so the total counts
            // every match, not one page.
            var query = await GetDbSetAsync();
            return await ApplyFilter(query, filterText,planId,roomId,dateBeginMin,dateBeginMax,dateEndMin,dateEndMax,status,expired)
                    .LongCountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Each supplied criterion is combined with AND. Date bounds are inclusive, so dateBeginMin
        /// equal to dateBeginMax keeps only jobs beginning at exactly that instant.
        /// </summary>
        protected virtual IQueryable<StoreCheckJob> ApplyFilter(
            IQueryable<StoreCheckJob> query,
            string filterText,
            Guid?planId = null,
            Guid?roomId = null,
            DateTime?dateBeginMin = null,
            DateTime?dateBeginMax = null,
            DateTime?dateEndMin = null,
            DateTime?dateEndMax = null,
            StoreCheckJobStatus?status = null,
            bool?expired = null)
        {
            // Read once so both expiry branches compare against the same instant.
            var now = Clock.Now;
            return query
                    .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => true)
                    .WhereIf(planId.HasValue, e => e.PlanId == planId)
                    .WhereIf(roomId.HasValue, e => e.RoomId == roomId)
                    .WhereIf(dateBeginMin.HasValue, e => e.DateBegin >= dateBeginMin.Value)
                    .WhereIf(dateBeginMax.HasValue, e => e.DateBegin <= dateBeginMax.Value)
                    .WhereIf(dateEndMin.HasValue, e => e.DateEnd >= dateEndMin.Value)
                    .WhereIf(dateEndMax.HasValue, e => e.DateEnd <= dateEndMax.Value)
                    .WhereIf(status.HasValue, x => x.Status == status.Value)
                    .WhereIf(expired.HasValue && expired.Value, new StoreCheckJobExpiredSpecification(now))
                    .WhereIf(expired.HasValue && !expired.Value, e => e.DateEnd >= now)
                    ;
        }
    }
}
