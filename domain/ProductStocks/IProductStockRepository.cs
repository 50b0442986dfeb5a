/*
 * Finds a product's stock row by product id, with a nullable result, and gives one decimal total
 * that takes no filter.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.ProductStocks;

public interface IProductStockRepository : IRepository<ProductStock, Guid>
{
    Task<ProductStock?> FindByProductIdAsync(Guid productId, CancellationToken cancellationToken = default);

    Task<decimal> GetTotalStockAsync(CancellationToken cancellationToken = default);
}
