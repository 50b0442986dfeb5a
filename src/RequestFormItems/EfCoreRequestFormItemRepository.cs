/*
 * Reads request form items from the database through Entity Framework Core, either as bare
 * entities or paired with their product. There are two query shapes: a left join of items to
 * products, used by the navigation-property list and by the count, and the plain item set, used by
 * GetListAsync. Each shape has its own ApplyFilter overload, which adds a Where clause only for
 * the criteria that were supplied. The list methods then sort with a dynamic ordering string and
 * page the result. Because the count runs on the joined query with the productId filter, it
 * matches GetListWithNavigationPropertiesAsync rather than GetListAsync.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.Products;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.RequestFormItems;

public class EfCoreRequestFormItemRepository : EfCoreRepository<ISparePartManagementDbContext, RequestFormItem, Guid>, IRequestFormItemRepository
{
    public EfCoreRequestFormItemRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }

    /// <summary>
    /// The product is fetched by a correlated subquery inside the projection, so Product is null
    /// when no product has that id. The whole result is null when no item has the given id, despite
    /// the null-forgiving operator.
    /// </summary>
    public async Task<RequestFormItemWithNavigationProperties> GetWithNavigationPropertiesAsync(Guid id, CancellationToken cancellationToken = default)
    {
        var dbContext = await GetDbContextAsync();
        return (await (await GetDbSetAsync()).Where(b => b.Id == id)
            .Select(requestFormItem => new RequestFormItemWithNavigationProperties
            {
                RequestFormItem = requestFormItem,
                Product = dbContext.Products.FirstOrDefault(c => c.Id == requestFormItem.ProductId)
            }).FirstOrDefaultAsync(GetCancellationToken(cancellationToken)))!;
    }

    public async Task<List<RequestFormItemWithNavigationProperties>> GetListWithNavigationPropertiesAsync(string filterText = null,
        Guid? requestFormId = null,
        Guid? productSkuId = null,
        decimal? numMin = null,
        decimal? numMax = null,
        string remark = null,
        Guid? productId = null,
        string sorting = null,
        int maxResultCount = int.MaxValue,
        int skipCount = 0,
        CancellationToken cancellationToken = default)
    {
        var query = await GetQueryForNavigationPropertiesAsync();
        query = ApplyFilter(query, filterText, requestFormId, productSkuId, numMin, numMax, remark, productId);
        // This OrderBy is Dynamic LINQ over a string, so a caller's sorting must name members of
        // RequestFormItemWithNavigationProperties. Passing true asks RequestFormItemConsts for the
        // default suited to this joined shape.
        query = query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? RequestFormItemConsts.GetDefaultSorting(true) : sorting);
        // PageBy skips and then takes, so skipCount 20 with maxResultCount 10 returns rows 21 to
        // 30 of the sorted set. The defaults of 0 and int.MaxValue return every row.
        return await query.PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
    }

    protected virtual async Task<IQueryable<RequestFormItemWithNavigationProperties>> GetQueryForNavigationPropertiesAsync()
    {
        var dbContext = await GetDbContextAsync();
        var dbSet = await GetDbSetAsync();
        // The join is a left join, so an item whose ProductId matches no product still appears,
        // with Product set to null.
        return from requestFormItem in dbSet
               join product in dbContext.Products on requestFormItem.ProductId equals product.Id into products
               from product in products.DefaultIfEmpty()
               select new RequestFormItemWithNavigationProperties
               {
                   RequestFormItem = requestFormItem,
                   Product = product
               };
    }

    protected virtual IQueryable<RequestFormItemWithNavigationProperties> ApplyFilter(
        IQueryable<RequestFormItemWithNavigationProperties> query,
        string filterText,
        Guid? requestFormId = null,
        Guid? productSkuId = null,
        decimal? numMin = null,
        decimal? numMax = null,
        string remark = null,
        Guid? productId = null)
    {
        // filterText and remark both test Remark for a substring, so giving both keeps only rows
        // that contain both. The Num bounds are inclusive: numMin 2 with numMax 5 keeps values
        // from 2 to 5, and a minimum above the maximum matches nothing. The productId filter is
        // skipped for null or Guid.Empty, and it drops rows whose product was missing from the
        // join.
        return query
            .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.RequestFormItem.Remark.Contains(filterText))
            .WhereIf(requestFormId.HasValue, e => e.RequestFormItem.RequestFormId == requestFormId)
            .WhereIf(productSkuId.HasValue, e => e.RequestFormItem.ProductSkuId == productSkuId)
            .WhereIf(numMin.HasValue, e => e.RequestFormItem.Num >= numMin!.Value)
            .WhereIf(numMax.HasValue, e => e.RequestFormItem.Num <= numMax!.Value)
            .WhereIf(!string.IsNullOrWhiteSpace(remark), e => e.RequestFormItem.Remark.Contains(remark!))
            .WhereIf(productId.HasValue && productId != Guid.Empty, e => e.Product != null && e.Product.Id == productId);
    }

    /// <summary>
    /// Returns bare entities without the join, so this method takes no productId filter.
    /// </summary>
    public async Task<List<RequestFormItem>> GetListAsync(
        string filterText = null,
        Guid? requestFormId = null,
        Guid? productSkuId = null,
        decimal? numMin = null,
        decimal? numMax = null,
        string remark = null,
        string sorting = null,
        int maxResultCount = int.MaxValue,
        int skipCount = 0,
        CancellationToken cancellationToken = default)
    {
        var query = await GetQueryableAsync();
        query = ApplyFilter(query, filterText, requestFormId, productSkuId, numMin, numMax, remark);
        // Passing false selects the default sorting for the bare entity shape.
        query = query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? RequestFormItemConsts.GetDefaultSorting(false) : sorting);
        return await query.PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
    }

    public async Task<long> GetCountAsync(
        string filterText = null,
        Guid? requestFormId = null,
        Guid? productSkuId = null,
        decimal? numMin = null,
        decimal? numMax = null,
        string remark = null,
        Guid? productId = null,
        CancellationToken cancellationToken = default)
    {
        // Uses the joined query so that the productId filter applies. The count then equals the
        // unpaged row count of GetListWithNavigationPropertiesAsync under the same filters.
        var query = await GetQueryForNavigationPropertiesAsync();
        query = ApplyFilter(query, filterText, requestFormId, productSkuId, numMin, numMax, remark, productId);
        return await query.LongCountAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Mirrors the joined overload minus productId, because no product is available to test on this
    /// shape.
    /// </summary>
    protected virtual IQueryable<RequestFormItem> ApplyFilter(
        IQueryable<RequestFormItem> query,
        string filterText,
        Guid? requestFormId = null,
        Guid? productSkuId = null,
        decimal? numMin = null,
        decimal? numMax = null,
        string remark = null)
    {
        return query
            .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.Remark.Contains(filterText))
            .WhereIf(requestFormId.HasValue, e => e.RequestFormId == requestFormId)
            .WhereIf(productSkuId.HasValue, e => e.ProductSkuId == productSkuId)
            .WhereIf(numMin.HasValue, e => e.Num >= numMin!.Value)
            .WhereIf(numMax.HasValue, e => e.Num <= numMax!.Value)
            .WhereIf(!string.IsNullOrWhiteSpace(remark), e => e.Remark.Contains(remark!));
    }
}
