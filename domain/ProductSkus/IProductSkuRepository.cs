/*
 * Declares SKU lot queries by product, production date range, room, shelf and quantity range;
 * GetCountAsync takes GetListAsync's filters without sorting, paging or includeDetails.
 * ignoreEmpty is a plain bool defaulting to false, not a nullable filter.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.ProductSkus;

public interface IProductSkuRepository : IRepository<ProductSku, Guid>
{
    Task<List<ProductSku>> GetListAsync(Guid? productId = null, DateTime? productionDateMin = null, DateTime? productionDateMax = null, Guid? roomId = null, Guid? shelfId = null, decimal? numMin = null, decimal? numMax = null, bool ignoreEmpty = false, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, bool includeDetails = false, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(Guid? productId = null, DateTime? productionDateMin = null, DateTime? productionDateMax = null, Guid? roomId = null, Guid? shelfId = null, decimal? numMin = null, decimal? numMax = null, bool ignoreEmpty = false, CancellationToken cancellationToken = default);

    Task<decimal> SumAsync(Guid productId);

    /// <summary>
    /// Unlike the list query, room and shelf are required here, the production date is optional,
    /// and several product ids are given as a list.
    /// </summary>
    Task<List<ProductSku>> GetChildrenAsync(List<Guid> childrenProductIds, Guid roomId, Guid shelfId, DateTime? productDate = null);
}
