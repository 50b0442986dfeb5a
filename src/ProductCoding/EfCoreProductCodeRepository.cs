/*
 * Repository lookups for product codes and their item lists. It finds a product code either by one
 * of its item codes or by its product ID, and pages through the items of the code that belongs to
 * a product.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.ProductCoding;

/// <summary>
/// 当前代码实现已经足够覆盖当前需求，如果复杂场景可以考虑将尽量多的方法返回IQueryable
/// 例如：FindByCodeAsync 直接返回IQueryable让服务端看情况使用查询或者直接调用.FirstOrDefaultAsync接口
/// </summary>
public class EfCoreProductCodeRepository : EfCoreRepository<ISparePartManagementDbContext, ProductCode, Guid>, IProductCodeRepository
{
    public EfCoreProductCodeRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider) { }

    /// <summary>
    /// 根据编码获取产品一物一码
    /// </summary>
    /// <param name="code">条码</param>
    /// <returns>产品条码</returns>
    public async Task<ProductCode?> FindByCodeAsync(string code)
    {
        var q = await GetQueryableAsync();
        // Selects the product code that owns an item with exactly this code and returns it, or
        // null when no item matches.
        return await q.Where(x => x.Items.Any(i => i.Code == code)).FirstOrDefaultAsync();
    }

    /// <summary>
    /// 根据产品ID获取一物一码
    /// </summary>
    /// <param name="productId">产品ID</param>
    /// <param name="cancellationToken">取消词任务</param>
    /// <returns>产品条码</returns>
    public async Task<ProductCode?> FindByProductIdAsync(Guid productId, CancellationToken cancellationToken = default)
    {
        // Returns the first product code whose ProductId matches, or null. This is the lookup that
        // GetItemsAsync builds on.
        return await (await GetQueryableAsync())
            .FirstOrDefaultAsync(x => x.ProductId == productId,
                                 cancellationToken: GetCancellationToken(cancellationToken));
    }

    public async Task<List<ProductCodeItem>> GetItemsAsync(Guid productId, int skipCount, int maxResultCount)
    {
        // Resolves the product's code record first, because items are linked by ProductCodeId
        // rather than by product ID.
        var pc = await FindByProductIdAsync(productId).ConfigureAwait(false);
        // A product with no code record gives an empty list instead of null.
        if (pc == null) return new List<ProductCodeItem>();
        // Queries the item set directly in creation-time order and then pages it. For example,
        // skipCount 20 with maxResultCount 10 returns the 21st to 30th items created.
        return await (await GetDbContextAsync()).ProductCodeItems
            .Where(x => x.ProductCodeId == pc.Id)
            .OrderBy(x => x.CreationTime)
            .Skip(skipCount)
            .Take(maxResultCount)
            .ToListAsync().ConfigureAwait(false);
    }
}
