/*
 * Queries Inventory records through EF Core with optional filters, returning either one sorted
 * page or the total count. Both public methods build their query through the same ApplyFilter. A
 * count and a page taken with equal filter arguments therefore describe the same rows, which a
 * paged list needs to show its total. Sorting is a string parsed at runtime by
 * System.Linq.Dynamic.Core, and paging uses skip and take counts.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using Volo.Abp.Domain.Repositories;
using System.Linq.Dynamic.Core;
using Volo.Abp.Data;
namespace Jalrinix.SparePartManagement.Inventories;

public class EfCoreInventoryRepository : EfCoreRepository<ISparePartManagementDbContext, Inventory, Guid>, IInventoryRepository
{
    public EfCoreInventoryRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }
    /// <summary>
    /// With the default arguments this returns every matching row, because maxResultCount is
    /// int.MaxValue and skipCount is 0.
    /// </summary>
    public async Task<List<Inventory>> GetListAsync(
        string filterText = null,
        Guid? productId = null,
        InventoryOperate? operateType = null,
        decimal? numMin = null,
        decimal? numMax = null,
        string batch = null,
        bool? isAccounOf = null,
        string operatorName = null,
        Guid? operatorId = null,
        DateTime? operationTimeMin = null,
        DateTime? operationTimeMax = null,
        string sorting = null,
        int maxResultCount = int.MaxValue,
        int skipCount = 0,
        CancellationToken cancellationToken = default)
    {
        var query = await GetQueryableAsync();
        query = ApplyFilter(query, filterText, productId, operateType, numMin, numMax, batch, isAccounOf, operatorName, operatorId, operationTimeMin, operationTimeMax);
        // The sorting text is parsed at runtime, for example "OperationTime desc"; a null, empty
        // or whitespace value falls back to the default from InventoryConsts. Ordering is applied
        // before paging, so skip and take work on the sorted sequence.
        query = query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? InventoryConsts.GetDefaultSorting(false) : sorting);
        // PageBy skips skipCount rows and then takes maxResultCount; for example, skip 20 with max
        // 10 yields rows 21 to 30 of the sorted result.
        return await query.PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
    }

    public async Task<long> GetCountAsync(
        string filterText = null,
        Guid? productId = null,
        InventoryOperate? operateType = null,
        decimal? numMin = null,
        decimal? numMax = null,
        string batch = null,
        bool? isAccounOf = null,
        string operatorName = null,
        Guid? operatorId = null,
        DateTime? operationTimeMin = null,
        DateTime? operationTimeMax = null,
        CancellationToken cancellationToken = default)
    {
        // No ordering or paging is applied here, since neither changes a count.
        IQueryable<Inventory> query = await GetDbSetAsync();
        query = ApplyFilter(query, filterText, productId, operateType, numMin, numMax, batch, isAccounOf, operatorName, operatorId, operationTimeMin, operationTimeMax);
        // GetCancellationToken falls back to ABP's ambient cancellation token when the caller
        // passes the default one.
        return await query.LongCountAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Each WhereIf adds its predicate only when its condition holds, so a null value, or a null,
    /// empty or whitespace string, leaves that field unfiltered. All the predicates that are added
    /// combine with AND.
    /// </summary>
    protected virtual IQueryable<Inventory> ApplyFilter(
        IQueryable<Inventory> query,
        string filterText,
        Guid? productId = null,
        InventoryOperate? operateType = null,
        decimal? numMin = null,
        decimal? numMax = null,
        string batch = null,
        bool? isAccounOf = null,
        string operatorName = null,
        Guid? operatorId = null,
        DateTime? operationTimeMin = null,
        DateTime? operationTimeMax = null)
    {
        // filterText matches a substring of either Batch or OperatorName. Both ranges are
        // inclusive at each end: numMin 5 with numMax 10 keeps Num values from 5 through 10, and a
        // minimum above the maximum leaves no rows.
        return query
            .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.Batch.Contains(filterText) || e.OperatorName.Contains(filterText))
            .WhereIf(productId.HasValue, e => e.ProductId == productId)
            .WhereIf(operateType.HasValue, e => e.OperateType == operateType.Value)
            .WhereIf(numMin.HasValue, e => e.Num >= numMin!.Value)
            .WhereIf(numMax.HasValue, e => e.Num <= numMax!.Value)
            .WhereIf(!string.IsNullOrWhiteSpace(batch), e => e.Batch.Contains(batch))
            .WhereIf(isAccounOf.HasValue, e => e.IsAccounOf == isAccounOf)
            .WhereIf(!string.IsNullOrWhiteSpace(operatorName), e => e.OperatorName.Contains(operatorName))
            .WhereIf(operatorId.HasValue, e => e.OperatorId == operatorId)
            .WhereIf(operationTimeMin.HasValue, e => e.OperationTime >= operationTimeMin.Value)
            .WhereIf(operationTimeMax.HasValue, e => e.OperationTime <= operationTimeMax.Value);
    }
}
