/*
 * Reads Product entities through Entity Framework Core, using a DbContext that the base repository
 * resolves for each call. It can look a product up by id, by product code or by one of its QR
 * codes. GetListAsync and GetCountAsync share ApplyFilterWithoutDetail, so a page and its total
 * always use the same conditions. Two methods read per-storeroom stock by summing the Num of
 * ProductSkus rows. GetCountWithNavigationPropertiesAsync counts over a left-joined product/SKU
 * query that is filtered by ApplyFilterWithSku.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.ProductFactories;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.Products.Models;
using Jalrinix.SparePartManagement.StoreRooms;
using Jalrinix.SparePartManagement.Suppliers;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.Products;
public partial class EfCoreProductRepository : EfCoreRepository<ISparePartManagementDbContext, Product, Guid>, IProductRepository
{
    /// <summary>
    /// The constructor only hands the provider to the base class; every query method gets its
    /// context afterwards through GetQueryableAsync or GetDbContextAsync.
    /// </summary>
    public EfCoreProductRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }
    public override async Task<IQueryable<Product>> WithDetailsAsync()
    {
        // Applies the IncludeDetails extension to the plain queryable, so callers of
        // WithDetailsAsync, such as FindByQrCodeAsync, get entities with whatever navigation data
        // that extension loads.
        return (await GetQueryableAsync()).IncludeDetails();
    }
    /// <summary>
    /// 根据Id查询详情，不需要查看出入库
    /// </summary>
    /// <param name="id"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<Product> FindByIdAndNoTracking(Guid id, CancellationToken cancellationToken = default)
    {
        var queryable = await GetQueryableAsync();
        // AsNoTracking means the context does not track the returned entity, so changes made to it
        // are not saved unless it is attached or updated explicitly. The query uses the plain
        // queryable, so no details are included.
        return await queryable.AsNoTracking().FirstOrDefaultAsync(x => x.Id == id, GetCancellationToken(cancellationToken));
    }
    public async Task<Product?> FindByCodeAsync(string productCode, CancellationToken cancellationToken = default)
    {
        var queryable = await GetQueryableAsync();
        // The code is matched exactly and the entity is tracked. With no ordering, if several
        // products share a code, the database decides which one comes back.
        return await queryable.FirstOrDefaultAsync(x => x.ProductCode == productCode, GetCancellationToken(cancellationToken));
    }

    public async Task<Product?> FindByQrCodeAsync(string qrCode, CancellationToken cancellationToken = default)
    {
        var queryable = await WithDetailsAsync();
        // Matches exactly against the entries of the QrCodes collection, not against the product's
        // own QrCode property. An entry that matches is enough, and the product is returned with
        // details.
        return await queryable.Where(x => x.QrCodes.Any(q => q.QrCode == qrCode)).FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
    }

    protected virtual IQueryable<Product> ApplyFilterWithoutDetail(
        IQueryable<Product> query,
        string? filterText = null,
        string? name = null,
        string? specification = null,
        decimal? singleLimitMin = null,
        decimal? singleLimitMax = null,
        int? warrantyMin = null,
        int? warrantyMax = null,
        WarrantyTypes? warrantyType = null,
        bool? isMustReturned = null,
        bool? isSupportScanning = null,
        string? productCode = null,
        Guid? supplierId = null,
        Guid? productCategoryId = null,
        Guid? productFactoryId = null,
        List<Guid>? ids = null,
        bool ignoreEmptyStock = false)
    {
        // Each WhereIf adds its predicate only when its condition is true, and all added
        // predicates are combined with AND. Blank or whitespace text filters are skipped, numeric
        // bounds are inclusive, and Contains does substring matching. For example, filterText
        // "abc" with supplierId S returns products with "abc" in any of the seven text columns and
        // SupplierId equal to S. An empty but non-null ids list matches no rows.
        return query
            .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => 
                e.Name.Contains(filterText) ||
                e.Specification.Contains(filterText) ||
                e.Remark.Contains(filterText) ||
                e.QrCode.Contains(filterText) ||
                e.Unit.Contains(filterText) ||
                e.ProductCode.Contains(filterText) ||
                e.Images.Contains(filterText))
            .WhereIf(!string.IsNullOrWhiteSpace(name), e => e.Name.Contains(name))
            .WhereIf(!string.IsNullOrWhiteSpace(specification), e => e.Specification.Contains(specification))
            .WhereIf(singleLimitMin.HasValue, e => e.SingleLimit >= singleLimitMin.Value)
            .WhereIf(singleLimitMax.HasValue, e => e.SingleLimit <= singleLimitMax.Value)
            .WhereIf(warrantyMin.HasValue, e => e.Warranty >= warrantyMin.Value)
            .WhereIf(warrantyMax.HasValue, e => e.Warranty <= warrantyMax.Value)
            .WhereIf(warrantyType.HasValue, e => e.WarrantyType == warrantyType)
            .WhereIf(isMustReturned.HasValue, e => e.IsMustReturned == isMustReturned)
            .WhereIf(isSupportScanning.HasValue, e => e.IsSupportScanning == isSupportScanning)
            .WhereIf(!string.IsNullOrWhiteSpace(productCode), e => e.ProductCode.Contains(productCode))
            .WhereIf(supplierId.HasValue, e => e.SupplierId == supplierId)
            .WhereIf(productCategoryId.HasValue, e => e.ProductCategoryId == productCategoryId)
            .WhereIf(productFactoryId.HasValue, e => e.ProductFactoryId == productFactoryId)
            .WhereIf(ignoreEmptyStock, x => x.CurrentStock > 0)
            .WhereIf(ids !=  null, x => ids.Contains(x.Id));
    }

    public async Task<List<Product>> GetListAsync(
        string? filterText = null,
        string? name = null,
        string? specification = null,
        decimal? singleLimitMin = null,
        decimal? singleLimitMax = null,
        int? warrantyMin = null,
        int? warrantyMax = null,
        WarrantyTypes? warrantyType = null,
        bool? isMustReturned = null,
        bool? isSupportScanning = null,
        string? productCode = null,
        Guid? supplierId = null,
        Guid? productCategoryId = null,
        Guid? productFactoryId = null,
        List<Guid>? ids = null,
        bool ignoreEmptyStock = false,
        string? sorting = null,
        int maxResultCount = int.MaxValue,
        int skipCount = 0,
        CancellationToken cancellationToken = default)
    {
        var query = await GetQueryableAsync();
        query = ApplyFilterWithoutDetail(query, filterText, name, specification, singleLimitMin, singleLimitMax, warrantyMin, warrantyMax, warrantyType, isMustReturned, isSupportScanning, productCode, supplierId, productCategoryId, productFactoryId, ids, ignoreEmptyStock);
        // The sorting text is parsed at runtime by System.Linq.Dynamic.Core, so an unknown
        // property name throws when the query is built. Blank text falls back to
        // ProductConsts.GetDefaultSorting(false).
        query = query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? ProductConsts.GetDefaultSorting(false) : sorting);
        // PageBy skips, then takes. With skipCount 20 and maxResultCount 10 the caller gets rows
        // 21 to 30 of the sorted result, and the defaults return every row.
        return await query.PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
    }

    public async Task<long> GetCountAsync(
        string? filterText = null,
        string? name = null,
        string? specification = null,
        decimal? singleLimitMin = null,
        decimal? singleLimitMax = null,
        int? warrantyMin = null,
        int? warrantyMax = null,
        WarrantyTypes? warrantyType = null,
        bool? isMustReturned = null,
        bool? isSupportScanning = null,
        string? productCode = null,
        Guid? supplierId = null,
        Guid? productCategoryId = null,
        Guid? productFactoryId = null,
        List<Guid>? ids = null,
        bool ignoreEmptyStock = false,
        CancellationToken cancellationToken = default)
    {
        var query = await GetQueryableAsync();
        query = ApplyFilterWithoutDetail(query, filterText, name, specification, singleLimitMin, singleLimitMax, warrantyMin, warrantyMax, warrantyType, isMustReturned, isSupportScanning, productCode, supplierId, productCategoryId, productFactoryId, ids, ignoreEmptyStock);
        // The filter is the same as in GetListAsync but there is no sorting, because ordering does
        // not change a count.
        return await query.LongCountAsync(GetCancellationToken(cancellationToken));
    }



    public async Task<ProductStockWithRoom> FindProductStockInRoomAsync(Guid productId, Guid roomId)
    {
        // Loads every SKU row of the product in that one room, with its Room, and then sums in
        // memory.
        var skus = await (await GetDbContextAsync()).ProductSkus
            .Where(s => s.ProductId == productId)
            .Where(x => x.RoomId == roomId)
            .Include(x => x.Room)
            .ToListAsync();

        // With no matching rows, Room is null and TotalQuantity is 0, since Sum over an empty list
        // is 0. SKUs with Num 3 and 5 give 8.
        var result = new ProductStockWithRoom
        {
            ProductId = productId, RoomId = roomId, Room = skus.FirstOrDefault()?.Room,
            TotalQuantity = skus.Sum(s=>s.Num)
        };
        return result;
    }

    /// <summary>
    /// 获取管理范围内的库房中物料的库存
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="roomIds"></param>
    /// <returns></returns>
    public async Task<List<ProductStockWithRoom>> GetProductStockInRoomsAsync(Guid productId, IEnumerable<Guid>? roomIds)
    {
        var dbContext = await GetDbContextAsync();
        var ret = dbContext.ProductSkus
            .Where(s => s.ProductId == productId);
        // A null or empty roomIds means no room restriction, so SKUs from all rooms are read.
        if (roomIds !=  null && roomIds.Any())
        {
            ret = ret.Where(x => roomIds.Contains(x.RoomId));
        }
        var skus = await ret.Include(x => x.Room).ToListAsync();
        //库房（仓库/车辆）列表
        var stockingLists = await dbContext.StoreRooms
            .WhereIf(roomIds != null && roomIds.Any(), x => roomIds!.Contains(x.Id)).ToListAsync();
        // Grouping happens in memory after the SKUs are loaded. Room A with SKUs of Num 2 and 4
        // yields one entry with TotalQuantity 6, and Room comes from the group's first row.
        var finalResults = skus
            .GroupBy(x => x.RoomId)
            .Select(x => new ProductStockWithRoom
            {
                ProductId = productId, RoomId = x.Key, Room = x.First().Room,
                TotalQuantity = x.Sum(s=>s.Num)
            }).ToList();
        // Despite its name, this list is the method's result: one entry per storeroom.
        var ignoreRooms = new List<ProductStockWithRoom>();
        // The output follows the order and membership of StoreRooms, not of the SKU rows. A SKU
        // whose RoomId matches no storeroom is dropped, and when roomIds is given, only its rooms
        // appear.
        foreach (var room in stockingLists)
        {
            // Each lookup is a linear search, so the cost grows with rooms times grouped results.
            var item = finalResults.FirstOrDefault(x => x.RoomId == room.Id);
            if (item == null)
            {
                // A room without SKU rows for the product still appears, with quantity 0 and the
                // loaded room entity.
                item = new ProductStockWithRoom
                {
                    ProductId = productId,
                    RoomId = room.Id,
                    Room = room,
                    TotalQuantity = 0
                };  
            }
            ignoreRooms.Add(item);
        }
        return ignoreRooms;
    }


    public async Task<long> GetCountWithNavigationPropertiesAsync(
        string? filterText = null,
        string? name = null,
        string? specification = null,
        decimal? singleLimitMin = null,
        decimal? singleLimitMax = null,
        int? warrantyMin = null,
        int? warrantyMax = null,
        WarrantyTypes? warrantyType = null,
        bool? isMustReturned = null,
        bool? isSupportScanning = null,
        string? productCode = null,
        Guid? supplierId = null,
        Guid? productCategoryId = null,
        Guid? productFactoryId = null,
        List<Guid>? ids = null,
        bool ignoreEmptyStock = false,
        Guid? roomId = null,
        Guid? roomAreaId = null,
        CancellationToken cancellationToken = default)
    {
        // The joined query has one row per SKU, so a product with several SKUs appears several
        // times before the projection below.
        var query = await GetQueryProductWithSkusAsync();
        query = ApplyFilterWithSku(query, filterText, name, specification, singleLimitMin, singleLimitMax, warrantyMin, warrantyMax, warrantyType, isMustReturned, isSupportScanning, productCode, supplierId, productCategoryId, productFactoryId, ids, ignoreEmptyStock, roomId, roomAreaId);
        // The projection drops ProductSku, and Distinct then collapses the per-SKU duplicates. A
        // product whose three SKUs all pass the filter is counted once.
        return await query.Select(x => new ProductWithNavigationProperties
            {
                Product = x.Product,
                ProductCategory = x.ProductCategory,
                ProductFactory = x.ProductFactory,
                Supplier = x.Supplier,
                Stock = x.Stock
            }).Distinct()
            .LongCountAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// Products left-joined with their supplier, category, factory, stock and SKU rows: one row per
    /// SKU, and a product without SKU once, with ProductSku null.
    /// </summary>
    protected virtual async Task<IQueryable<ProductWithSkuModel>> GetQueryProductWithSkusAsync()
    {
        var dbContext = await GetDbContextAsync();
        // Each join followed by DefaultIfEmpty is a left join that keeps products with no match
        // and leaves that member null. Rows multiply by the number of matches, so a product with
        // two ProductStocks rows and three SKUs yields six rows.
        return from product in dbContext.Products
               join supplier in dbContext.Suppliers on product.SupplierId equals supplier.Id into suppliers
               from supplier in suppliers.DefaultIfEmpty()
               join productCategory in dbContext.ProductCategories on product.ProductCategoryId equals productCategory.Id into productCategories
               from productCategory in productCategories.DefaultIfEmpty()
               join productFactory in dbContext.ProductFactories on product.ProductFactoryId equals productFactory.Id into productFactories
               from productFactory in productFactories.DefaultIfEmpty()
               join stock in dbContext.ProductStocks on product.Id equals stock.ProductId into stocks
               from stock in stocks.DefaultIfEmpty()
               join productSku in dbContext.ProductSkus on product.Id equals productSku.ProductId into productSkus
               from productSku in productSkus.DefaultIfEmpty()
               select new ProductWithSkuModel
               {
                   // ProductSku stays in the model so that SKU-level conditions, such as the room
                   // and room area passed to ApplyFilterWithSku, can be applied before rows are
                   // collapsed.
                   Product = product,
                   Supplier = supplier,
                   ProductCategory = productCategory,
                   ProductFactory = productFactory,
                   Stock = stock,
                   ProductSku = productSku
               };
    }
}
