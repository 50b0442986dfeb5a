/*
 * Reads per-product stock rows. One query finds a product's row; the other sums TotalQuantity over
 * every row, whatever the product. Both pass the caller's token through GetCancellationToken.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.ProductStocks
{
    public class EfCoreProductStockRepository:EfCoreRepository<ISparePartManagementDbContext, ProductStock, Guid>,IProductStockRepository
    {
        public EfCoreProductStockRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        } 
        public async Task<ProductStock?> FindByProductIdAsync(Guid productId, CancellationToken cancellationToken = default)
        {
            // Returns null when the product has no stock row. There is no ordering, so if several
            // rows match, which one comes back is not specified.
            return await (await GetQueryableAsync()).FirstOrDefaultAsync(x=>x.ProductId == productId, GetCancellationToken(cancellationToken));
        }

        public async Task<decimal> GetTotalStockAsync(CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync()).SumAsync(x => x.TotalQuantity, GetCancellationToken(cancellationToken));
        }
    }
}
