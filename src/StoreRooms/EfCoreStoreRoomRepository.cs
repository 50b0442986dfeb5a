/*
 * Queries store rooms from the database with optional text, flag and organization unit filters,
 * plus paging and sorting. A queryable extension adds eager loading of each store room's
 * Administrators. The repository's details query uses that extension, and GetListAsync starts from
 * it. GetListAsync and GetCountAsync both send their criteria through ApplyFilter, so a page and
 * its total count are built from the same conditions.
 */
using Jalrinix.SparePartManagement.StoreRooms;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using JetBrains.Annotations;
using Microsoft.EntityFrameworkCore;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Jalrinix.SparePartManagement.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.StoreRooms
{
    public static class EfCoreStoreRoomQueryableExtensions
    {
        /// <summary>
        /// When includeDetails is false the query comes back unchanged, which lets callers skip the
        /// join without branching themselves.
        /// </summary>
        public static IQueryable<StoreRoom> IncludeDetails(this IQueryable<StoreRoom> query, bool includeDetails = true)
        {
            if (!includeDetails)
            {
                return query;
            }

            return query
                .Include(x => x.Administrators)
                ;
        }
    }

    public class EfCoreStoreRoomRepository : EfCoreRepository<ISparePartManagementDbContext, StoreRoom, Guid>, IStoreRoomRepository
    {
        public EfCoreStoreRoomRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        /// <summary>
        /// Overrides the base details query so that callers asking for details, GetListAsync among
        /// them, load Administrators in the same database round trip.
        /// </summary>
        public override async Task<IQueryable<StoreRoom>> WithDetailsAsync()
        {
            return (await GetQueryableAsync()).IncludeDetails();
        }

        public async Task<List<StoreRoom>> GetListAsync(
           string filterText = null,
           string name = null,
           string code = null,
           string position = null,
           string maxLimit = null,
           bool? isEnabled = null,
           Guid? organizationUnitId = null,
           string description = null,
           string sorting = null,
           int maxResultCount = int.MaxValue,
           int skipCount = 0,
           CancellationToken cancellationToken = default)
        {
            var query = await WithDetailsAsync();
            query = ApplyFilter(query, filterText, name, code, position, maxLimit, isEnabled, organizationUnitId, description);
            // The sorting text is parsed at run time by System.Linq.Dynamic.Core, so it must name
            // real StoreRoom properties; a null, empty or whitespace value falls back to the
            // default sorting from StoreRoomConsts.
            query = query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? StoreRoomConsts.GetDefaultSorting(false) : sorting);
            // PageBy skips, then takes. For example, skipCount 20 and maxResultCount 10 return
            // items 21 to 30 of the sorted result, while the default int.MaxValue returns every
            // remaining row.
            return await query.PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
        }

        public async Task<long> GetCountAsync(
            string filterText = null,
            string name = null,
            string code = null,
            string position = null,
            string maxLimit = null,
            bool? isEnabled = null,
            Guid? organizationUnitId = null,
            string description = null,
            CancellationToken cancellationToken = default)
        {
            // Starts from the bare set without Include, since only the number of matching store
            // rooms is read.
            IQueryable<StoreRoom> query = await GetDbSetAsync();
            query = ApplyFilter(query, filterText, name, code, position, maxLimit, isEnabled, organizationUnitId, description);
            // GetCancellationToken lets ABP substitute its ambient token when the caller passes
            // the default one.
            return await query.LongCountAsync(GetCancellationToken(cancellationToken));
        }

        protected virtual IQueryable<StoreRoom> ApplyFilter(
            IQueryable<StoreRoom> query,
            string filterText,
            string name = null,
            string code = null,
            string position = null,
            string maxLimit = null,
            bool? isEnabled = null,
            Guid? organizationUnitId = null,
            string description = null)
        {
            // WhereIf adds a condition only when its flag is true, so null or whitespace strings
            // and null values impose nothing. filterText matches if any of five text fields
            // contains it, and that result is ANDed with every field-specific filter. For example,
            // filterText "A1" with name "North" keeps only rows where some field contains "A1" and
            // Name contains "North".
            return query
                .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.Name.Contains(filterText) || e.Code.Contains(filterText) || e.Position.Contains(filterText) || e.MaxLimit.Contains(filterText) || e.Description.Contains(filterText))
                .WhereIf(!string.IsNullOrWhiteSpace(name), e => e.Name.Contains(name))
                .WhereIf(!string.IsNullOrWhiteSpace(code), e => e.Code.Contains(code))
                .WhereIf(!string.IsNullOrWhiteSpace(position), e => e.Position.Contains(position))
                .WhereIf(!string.IsNullOrWhiteSpace(maxLimit), e => e.MaxLimit.Contains(maxLimit))
                .WhereIf(isEnabled.HasValue, e => e.IsEnabled == isEnabled)
                .WhereIf(organizationUnitId.HasValue, e => e.OrganizationUnitId == organizationUnitId)
                .WhereIf(!string.IsNullOrWhiteSpace(description), e => e.Description.Contains(description));
        }

    }
}
