/*
 * Finds the lock for one product and request form pair, with a nullable result, and gives a
 * decimal total per product.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.ProductStockLocking;

public interface IProductStockLockRepository : IRepository<ProductStockLock, Guid>
{
    Task<ProductStockLock?> FindAsync(Guid productId, Guid requestFormId);

    Task<decimal> SumAsync(Guid productId);
}
