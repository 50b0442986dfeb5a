/*
 * Queries tags by name text and by a usage-count range, with paging and sorting. GetListAsync and
 * GetCountAsync share ApplyFilter, so list pages and totals reflect identical criteria.
 */
using Jalrinix.SparePartManagement.Tags;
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

namespace Jalrinix.SparePartManagement.Tags
{
    public class EfCoreTagRepository : EfCoreRepository<ISparePartManagementDbContext, Tag, Guid>, ITagRepository
    {
        public EfCoreTagRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        public async Task<List<Tag>> GetListAsync(
           string filterText = null,
           string name = null,
           int? usageCountMin = null,
           int? usageCountMax = null,
           string sorting = null,
           int maxResultCount = int.MaxValue,
           int skipCount = 0,
           CancellationToken cancellationToken = default)
        {
            var query = await GetQueryableAsync();
            query = ApplyFilter(query, filterText, name, usageCountMin, usageCountMax);
            // An empty sorting value falls back to the order from TagConsts; any other value is
            // parsed as Dynamic LINQ over Tag properties.
            query = query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? TagConsts.GetDefaultSorting(false) : sorting);
            return await query.PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
        }

        public async Task<long> GetCountAsync(
            string filterText = null,
            string name = null,
            int? usageCountMin = null,
            int? usageCountMax = null,
            CancellationToken cancellationToken = default)
        {
            IQueryable<Tag> query = await GetDbSetAsync();
            query = ApplyFilter(query, filterText, name, usageCountMin, usageCountMax);
            return await query.LongCountAsync(GetCancellationToken(cancellationToken));
        }

        protected virtual IQueryable<Tag> ApplyFilter(
            IQueryable<Tag> query,
            string filterText,
            string name = null,
            int? usageCountMin = null,
            int? usageCountMax = null)
        {
            // filterText and name both test Name and are combined with AND, so a tag must contain
            // both strings when both are given.
            return query
                .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.Name.Contains(filterText))
                .WhereIf(!string.IsNullOrWhiteSpace(name), e => e.Name.Contains(name))
                .WhereIf(usageCountMin.HasValue, e => e.UsageCount >= usageCountMin.Value)
                .WhereIf(usageCountMax.HasValue, e => e.UsageCount <= usageCountMax.Value);
        }
    }
}
