/*
 * Finds a product's code record by a code string or by product id, both with nullable results, and
 * pages that product's code items.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.ProductCoding;

public interface IProductCodeRepository : IRepository<ProductCode, Guid>
{
    Task<ProductCode?> FindByCodeAsync(string code);

    Task<ProductCode?> FindByProductIdAsync(Guid productId, CancellationToken cancellationToken = default);

    Task<List<ProductCodeItem>> GetItemsAsync(Guid productId, int skipCount, int maxResultCount);
}
