/*
 * Reads BusinessLink rows from the module's EF Core context by the pair of string ids they carry,
 * an entity id and a business id. FindAsync matches both ids exactly and returns a single row.
 * GetCountAsync and GetListAsync both pass through ApplyFilter, so a count and a page taken with
 * the same arguments select the same rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.BusinessLinking;

public class EfCoreBusinessLinkRepository : EfCoreRepository<ISparePartManagementDbContext, BusinessLink, Guid>, IBusinessLinkRepository
{
    public EfCoreBusinessLinkRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }

    public async Task<BusinessLink> FindAsync(string entityId, string businessId, CancellationToken cancellationToken = default)
    {
        // Both ids are always compared here, unlike in ApplyFilter, so an empty string matches
        // only rows whose id is empty. There is no ordering, so if several rows share the pair,
        // which one comes back is not fixed. No match gives null.
        return await (await GetQueryableAsync()).FirstOrDefaultAsync(x => x.EntityId == entityId && x.BusinessId == businessId, GetCancellationToken(cancellationToken));
    }
    
    public async Task<int> GetCountAsync(string entityId, string businessId, CancellationToken cancellationToken = default)
    {
        var queryable = await GetQueryableAsync();
        queryable = ApplyFilter(queryable, entityId, businessId);

        return await queryable.CountAsync(GetCancellationToken(cancellationToken));
    }

    public async Task<List<BusinessLink>> GetListAsync(string entityId,
        string businessId,
        string sorting = null,
        int skipCount = 0,
        int maxResultCount = int.MaxValue,
        CancellationToken cancellationToken = default)
    {
        var queryable = await GetQueryableAsync();
        queryable = ApplyFilter(queryable, entityId, businessId);

        // A null or whitespace sorting falls back to CreationTime ascending. Otherwise the string
        // is parsed by System.Linq.Dynamic.Core, for example "BusinessId desc". With skipCount 20
        // and maxResultCount 10, rows 21 to 30 are returned. The defaults of 0 and int.MaxValue
        // return every matching row.
        return await queryable.OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(BusinessLink.CreationTime) : sorting).PageBy(skipCount, maxResultCount).ToListAsync(GetCancellationToken(cancellationToken));
    }
    
    /// <summary>
    /// Each WhereIf adds its condition only when the id is non-empty, so passing both ids as null
    /// or empty counts and lists every row.
    /// </summary>
    private IQueryable<BusinessLink> ApplyFilter(IQueryable<BusinessLink> query, string entityId, string businessId) => query
        .WhereIf(!entityId.IsNullOrEmpty(), x => x.EntityId == entityId)
        .WhereIf(!businessId.IsNullOrEmpty(), x => x.BusinessId == businessId);
}
