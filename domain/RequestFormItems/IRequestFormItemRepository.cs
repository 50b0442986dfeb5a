/*
 * Declares request form item queries filtered by form, SKU, quantity range and remark, returned
 * either as bare items or paired with their product.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.RequestFormItems;

public interface IRequestFormItemRepository : IRepository<RequestFormItem, Guid>
{
    Task<RequestFormItemWithNavigationProperties> GetWithNavigationPropertiesAsync(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    /// This list and GetCountAsync accept productId, which the plain GetListAsync lacks, so counts
    /// match this list's filters.
    /// </summary>
    Task<List<RequestFormItemWithNavigationProperties>> GetListWithNavigationPropertiesAsync(string? filterText = null, Guid? requestFormId = null, Guid? productSkuId = null, decimal? numMin = null, decimal? numMax = null, string? remark = null, Guid? productId = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    Task<List<RequestFormItem>> GetListAsync(string? filterText = null, Guid? requestFormId = null, Guid? productSkuId = null, decimal? numMin = null, decimal? numMax = null, string? remark = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns a long; productId sits last before the token, as in the navigation list.
    /// </summary>
    Task<long> GetCountAsync(string? filterText = null, Guid? requestFormId = null, Guid? productSkuId = null, decimal? numMin = null, decimal? numMax = null, string? remark = null, Guid? productId = null, CancellationToken cancellationToken = default);
}
