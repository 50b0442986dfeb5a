/*
 * Declares stock movement queries: GetListAsync filters by text, product, direction, quantity
 * range, batch, IsAccounOf, operator and time range, then sorts and pages, while GetCountAsync
 * returns a long over the same filters in the same order with no sorting or paging. Every filter
 * defaults to null, and maxResultCount comes before skipCount.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.Inventories;

public interface IInventoryRepository : IRepository<Inventory, Guid>
{
    Task<List<Inventory>> GetListAsync(string? filterText = null, Guid? productId = null, InventoryOperate? operateType = null, decimal? numMin = null, decimal? numMax = null, string? batch = null, bool? isAccounOf = null, string? operatorName = null, Guid? operatorId = null, DateTime? operationTimeMin = null, DateTime? operationTimeMax = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(string? filterText = null, Guid? productId = null, InventoryOperate? operateType = null, decimal? numMin = null, decimal? numMax = null, string? batch = null, bool? isAccounOf = null, string? operatorName = null, Guid? operatorId = null, DateTime? operationTimeMin = null, DateTime? operationTimeMax = null, CancellationToken cancellationToken = default);
}
