/*
 * Repository for the StoreRoomArea tree, built on a tree repository base. WithDetailsAsync swaps
 * in the eager-loading query from IncludeDetails. GetListAsync and GetCountAsync both send their
 * arguments through ApplyFilter, so a count matches the unpaged list for the same filters. The
 * list is then sorted and paged.
 */
using Jalrinix.Abp.Trees;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using System.Linq.Dynamic.Core;
using Microsoft.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.StoreRoomAreas
{
    public class EfCoreStoreRoomAreaRepository : EfCoreTreeRepository<ISparePartManagementDbContext, StoreRoomArea>, IStoreRoomAreaRepository
    {
        public EfCoreStoreRoomAreaRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        /// <summary>
        /// Overridden so that detail-loading calls on the base repository get children and category
        /// links.
        /// </summary>
        public override async Task<IQueryable<StoreRoomArea>> WithDetailsAsync()
        {
            return (await GetQueryableAsync()).IncludeDetails();
        }

        public async Task<List<StoreRoomArea>> GetListAsync(string filterText = null, Guid? roomId = null, string areaName = null, string spell = null, Guid? parentId = null, List<Guid> categoryIds = null, string sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default)
        {
            // Starts from the plain queryable, so the returned areas do not have Children or
            // ProductCategories eager-loaded.
            var query = await GetQueryableAsync();
            query = ApplyFilter(query, filterText, roomId, areaName, spell, parentId, categoryIds);
            // Dynamic LINQ parses the sorting string, e.g. "AreaName desc"; a blank string uses
            // GetDefaultSorting(false). PageBy skips, then takes; with the defaults, skip 0 and
            // take int.MaxValue, every match comes back.
            return await query
                .OrderBy(string.IsNullOrWhiteSpace(sorting) ? StoreRoomAreaConsts.GetDefaultSorting(false) : sorting)
                .PageBy(skipCount, maxResultCount)
                .ToListAsync(cancellationToken);
        }

        public async Task<long> GetCountAsync(string filterText = null, Guid? roomId = null, string areaName = null, string spell = null, Guid? parentId = null, List<Guid> categoryIds = null, CancellationToken cancellationToken = default)
        {
            // Counting needs no navigation data, so the filter is applied straight to the DbSet.
            var dbSet = await GetDbSetAsync();
            return await ApplyFilter(dbSet, filterText, roomId, areaName, spell, parentId, categoryIds)
                .LongCountAsync(GetCancellationToken(cancellationToken));
        }


        /// <summary>
        /// Null or whitespace arguments add no condition. Every condition given is joined with AND.
        /// </summary>
        protected virtual IQueryable<StoreRoomArea> ApplyFilter(
            IQueryable<StoreRoomArea> query,
            string filterText,
            Guid? roomId = null,
            string areaName = null,
            string spell = null,
            Guid? parentId = null,
            List<Guid> categoryIds = null)
        {
            // filterText matches either the area name or the spell text. For example, with
            // filterText "A" and areaName "B", a row must contain "A" in one of those fields and
            // "B" in its name.
            query = query
                .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.AreaName.Contains(filterText) || e.Spell.Contains(filterText))
                .WhereIf(roomId.HasValue, e => e.RoomId == roomId)
                .WhereIf(!string.IsNullOrWhiteSpace(areaName), e => e.AreaName.Contains(areaName))
                .WhereIf(!string.IsNullOrWhiteSpace(spell), e => e.Spell.Contains(spell))
                .WhereIf(parentId.HasValue, x => x.ParentId == parentId);

            // Both null and an empty list skip the category condition.
            if (!categoryIds.IsNullOrEmpty())
            {
               // A match needs any one listed category, not all of them: with categoryIds {A, B},
               // an area linked only to B is still returned.
               query = query.Where(x => x.ProductCategories.Any(c => categoryIds.Contains(c.ProductCategoryId)));
            }

            return query;
        }
    }
}
