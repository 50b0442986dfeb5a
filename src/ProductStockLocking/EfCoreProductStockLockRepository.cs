/*
 * Queries stock-lock rows keyed by product and request form. One lookup finds the lock for a
 * product and form pair. The other totals Quantity across all of a product's locks.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.ProductStockLocking
{
    public class EfCoreProductStockLockRepository : EfCoreRepository<ISparePartManagementDbContext, ProductStockLock, Guid>,IProductStockLockRepository
    {
        public EfCoreProductStockLockRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }
        public async Task<ProductStockLock?> FindAsync(Guid productId, Guid requestFormId)
        {
            // Returns null when no lock matches the pair. There is no ordering, so if several rows
            // match, which one comes back is not specified.
            return await (await GetQueryableAsync()).FirstOrDefaultAsync(x => x.ProductId == productId && x.RequestFormId == requestFormId);
        }

        public async Task<decimal> SumAsync(Guid productId)
        {
            return await (await GetQueryableAsync()).Where(x=>x.ProductId == productId).SumAsync(x => x.Quantity);
        }
    }
}
