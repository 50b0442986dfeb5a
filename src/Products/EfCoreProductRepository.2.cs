/*
 * Lists products with their stock, for paged display. One path starts from a product-to-SKU query,
 * filters it through ApplyFilterWithSku, collapses it to one row per product, then sorts and pages
 * it. It then builds per-room and per-shelf stock totals for each product on that page from the
 * same filtered query. The "with forms" pair wraps a query-returning GetListWithFormsAsync
 * overload. One method counts that query's rows; the other pages it and, when a room is given,
 * reloads each row's room stock. Both rely on that overload for the begin/end range and sorting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.ProductFactories;
using Jalrinix.SparePartManagement.Products.Models;
using Jalrinix.SparePartManagement.ProductSkus;

using Volo.Abp.Domain.Entities;
using Volo.Abp;
using Jalrinix.SparePartManagement.StoreRooms;
using Jalrinix.SparePartManagement.StoreRoomAreas;

namespace Jalrinix.SparePartManagement.Products
{
    public partial class EfCoreProductRepository : EfCoreRepository<ISparePartManagementDbContext, Product, Guid>, IProductRepository
    {
        /// <summary>
        /// Returns one page of products with category, factory, supplier and stock, plus a
        /// StockWithRooms list. For each room it holds one entry with no RoomAreaId, giving the
        /// room total. It also holds one entry per shelf in that room.
        /// </summary>
        public async Task<List<ProductWithNavigationProperties>> GetListWithNavigationPropertiesAsync(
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
            string? sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            CancellationToken cancellationToken = default)
        {
            // Rows pair a product with a SKU, and ProductSku may be null. A product with several
            // SKUs therefore appears on several rows.
            var query = await GetQueryProductWithSkusAsync();
            query = ApplyFilterWithSku(query, filterText, name, specification, singleLimitMin, singleLimitMax, warrantyMin, warrantyMax, warrantyType, isMustReturned, isSupportScanning, productCode, supplierId, productCategoryId, productFactoryId, ids, ignoreEmptyStock, roomId, roomAreaId);
            // The projection drops ProductSku so that Distinct can collapse the per-SKU rows into
            // one row per product. Because this happens before sorting and paging, skipCount and
            // maxResultCount count products, not SKUs. A blank sorting falls back to
            // ProductConsts.GetDefaultSorting(true), and the sort string is parsed by Dynamic
            // LINQ.
            var productWithDetailList = await query
                .Select(x => new ProductWithNavigationProperties
                {
                    Product = x.Product,
                    ProductCategory = x.ProductCategory,
                    ProductFactory = x.ProductFactory,
                    Supplier = x.Supplier,
                    Stock = x.Stock,
                })
                .Distinct()
                .OrderBy(string.IsNullOrWhiteSpace(sorting) ? ProductConsts.GetDefaultSorting(true) : sorting, [])
                .PageBy(skipCount, maxResultCount)
                .ToListAsync(cancellationToken);

            // The context is used only for the room and shelf lookups inside the loops below.
            var dbContext = await GetDbContextAsync();
            foreach (var productWithDetail in productWithDetailList)
            {
                // This reuses the already filtered query, so room and shelf filters also narrow
                // which SKUs are summed. For example, with roomId set, only that room's SKUs count
                // toward the totals.
                var modelList = await query.Where(x => x.ProductSku.ProductId == productWithDetail.Product.Id)
                    .Select(x => x.ProductSku).ToListAsync().ConfigureAwait(false);

                // Groups by RoomId, so each room gets exactly one room-level entry.
                var modelListByDepot = modelList.GroupBy(x => x.RoomId).ToList();
                foreach (var currentRoomSkus in modelListByDepot)
                {
                    var currentRoomId = currentRoomSkus.Key;
                    //获取当前仓库
                    var currentRoom = dbContext.StoreRooms.FirstOrDefault(r => r.Id == currentRoomId);

                    // The room total includes SKUs with and without a shelf. For example, Num 3
                    // and 2 on shelf A plus 4 with no shelf gives 9 for the room and 5 for shelf
                    // A. Adding room and shelf entries together would count stock twice.
                    var currentRoomSum = currentRoomSkus.Sum(s => s.Num);
                    productWithDetail.StockWithRooms.Add(new ProductStockWithRoom()
                    {
                        ProductId = productWithDetail.Product.Id,
                        RoomId = currentRoomId,
                        Room = currentRoom,
                        TotalQuantity = currentRoomSum,
                    });

                    //获取当前仓库中所有货架子Id，为空的情况则没有货架号
                    //对货架按ID进行分类
                    var currentSkusByArea = currentRoomSkus.ToList().Where(x => x.ShelfId.HasValue).GroupBy(x => x.ShelfId.Value).ToList();
                    // Only SKUs with a ShelfId reach this loop, so SKUs without a shelf appear in
                    // the room total alone.
                    foreach (var skusByArea in currentSkusByArea)
                    {
                        // The shelf Id is matched against StoreRoomAreas. The shelf's area is then
                        // loaded with its own lookup per shelf.
                        var areaId = skusByArea.Key;

                        productWithDetail.StockWithRooms.Add(new ProductStockWithRoom()
                        {
                            ProductId = productWithDetail.Product.Id,
                            RoomId = currentRoomId,
                            Room = currentRoom,
                            RoomAreaId = areaId,
                            //获取当前货架号
                            RoomArea = dbContext.StoreRoomAreas.FirstOrDefault(r => r.Id == areaId),
                            //获取当前货架SKU数量和
                            TotalQuantity = skusByArea.Sum(s => s.Num)
                        });
                    }
                }
            }

            // Products on the page that matched no SKU rows keep whatever StockWithRooms the
            // projection left them.
            return productWithDetailList;
        }

        /// <summary>
        /// Builds the WHERE conditions shared by the listing. Every condition is optional and is
        /// added only when its argument is supplied.
        /// </summary>
        protected virtual IQueryable<ProductWithSkuModel> ApplyFilterWithSku(IQueryable<ProductWithSkuModel> query,
            string? filterText = null, string? name = null, string? specification = null, decimal? singleLimitMin = null,
            decimal? singleLimitMax = null, int? warrantyMin = null, int? warrantyMax = null, WarrantyTypes? warrantyType = null,
            bool? isMustReturned = null, bool? isSupportScanning = null, string? productCode = null, Guid? supplierId = null,
            Guid? productCategoryId = null, Guid? productFactoryId = null, List<Guid>? ids = null, bool ignoreEmptyStock = false,
            Guid? roomId = null, Guid? roomAreaId = null)
        {
            // Blank or whitespace-only strings are ignored, and min/max bounds are inclusive.
            // filterText matches if any of seven text fields contains it. A Guid.Empty supplier,
            // category or factory Id is treated like no filter.
            var filteredProducts = query
             .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.Product.Name.Contains(filterText!) || e.Product.Specification.Contains(filterText!) || e.Product.Remark.Contains(filterText!) || e.Product.QrCode.Contains(filterText!) || e.Product.Unit.Contains(filterText!) || e.Product.ProductCode.Contains(filterText!) || e.Product.Images.Contains(filterText!))
              .WhereIf(!string.IsNullOrWhiteSpace(name), e => e.Product.Name.Contains(name!))
              .WhereIf(!string.IsNullOrWhiteSpace(specification), e => e.Product.Specification.Contains(specification!))
              .WhereIf(singleLimitMin.HasValue, e => (e.Product.SingleLimit) >= singleLimitMin!.Value)
              .WhereIf(singleLimitMax.HasValue, e => (e.Product.SingleLimit) <= singleLimitMax!.Value)
              .WhereIf(warrantyMin.HasValue, e => e.Product.Warranty >= warrantyMin!.Value)
              .WhereIf(warrantyMax.HasValue, e => e.Product.Warranty <= warrantyMax!.Value)
              .WhereIf(warrantyType.HasValue, e => (e.Product.WarrantyType) == warrantyType!.Value)
              .WhereIf(isMustReturned.HasValue, e => e.Product.IsMustReturned == isMustReturned!.Value)
              .WhereIf(isSupportScanning.HasValue, e => e.Product.IsSupportScanning == isSupportScanning!.Value)
              .WhereIf(!string.IsNullOrWhiteSpace(productCode), e => e.Product.ProductCode.Contains(productCode!))
              .WhereIf(supplierId.HasValue && supplierId != Guid.Empty,
                              e => e.Supplier != null && e.Supplier.Id == supplierId)
              .WhereIf(productCategoryId.HasValue && productCategoryId != Guid.Empty,
                              e => e.ProductCategory != null && e.ProductCategory.Id == productCategoryId)
              .WhereIf(productFactoryId.HasValue && productFactoryId != Guid.Empty,
                              e => e.ProductFactory != null && e.ProductFactory.Id == productFactoryId)
              .WhereIf(ignoreEmptyStock, x => x.Product.CurrentStock > 0)
                  ;

            // A non-null but empty list matches no rows, so the result is empty rather than
            // unfiltered.
            if (ids != null)
            {
                filteredProducts = filteredProducts.Where(x => ids.Contains(x.Product.Id));
            }

            // Rows with no SKU are dropped here, so products without stock records vanish whenever
            // a room is chosen.
            if (roomId != null)
            {
                filteredProducts = filteredProducts.Where(x => x.ProductSku != null && x.ProductSku.RoomId == roomId);
            }

            // roomAreaId has an effect only together with roomId; on its own it is ignored.
            if (roomId != null && roomAreaId != null)
            {
                filteredProducts = filteredProducts.Where(x => x.ProductSku != null && x.ProductSku.RoomId == roomId && x.ProductSku.ShelfId == roomAreaId);
            }
            return filteredProducts;
        }

        /// <summary>
        /// Counts rows of the same query GetListWithFormsAsync pages (the IQueryable one that
        /// computes the in and out counts), with no sorting, so both agree for the same filters.
        /// </summary>
        public virtual async Task<long> GetCountWithFormsAsync(DateTime? begin, DateTime? end, Guid? roomId = null, Guid? roomAreaId = null, string?
            filterText =
               null, string? name = null, string? specification = null, decimal?
           singleLimitMin = null, decimal? singleLimitMax = null, int?
           warrantyMin = null, int? warrantyMax = null, WarrantyTypes?
           warrantyType = null, bool?
           isMustReturned = null, bool?
           isSupportScanning = null, string?
           productCode = null, Guid? supplierId = null, Guid?
           productCategoryId = null, Guid? productFactoryId = null,
           List<Guid>?
               ids = null,
           CancellationToken cancellationToken = default)
        {
            // The final null binds to sorting. It cannot bind to this file's bool withDetails, so
            // the call resolves to the overload that returns the unpaged query.
            var query = await GetListWithFormsAsync(begin, end, roomId, roomAreaId, filterText, name, specification,
            singleLimitMin, singleLimitMax,
            warrantyMin, warrantyMax, warrantyType,
            isMustReturned, isSupportScanning, productCode, supplierId, productCategoryId, productFactoryId, ids, null);
            // Counting needs no order, which is why sorting is passed as null above.
            return await query.LongCountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Pages the same query that GetCountWithFormsAsync counts, so a page and the total agree
        /// for identical filters.
        /// </summary>
        public async Task<List<ProductWithForms>> GetListWithFormsAsync(DateTime? begin, DateTime? end, Guid? roomId =
          null, Guid? roomAreaId = null, string? filterText = null, string?
          name = null, string? specification = null, decimal? singleLimitMin =
          null, decimal? singleLimitMax = null, int?
          warrantyMin = null, int? warrantyMax = null, WarrantyTypes?
          warrantyType = null, bool?
          isMustReturned = null, bool? isSupportScanning = null, string?
          productCode = null, Guid? supplierId = null, Guid?
          productCategoryId = null, Guid? productFactoryId = null,
          List<Guid>?
              ids = null,
          bool withDetails = true, string? sorting = null, int skipCount =
        0, int maxResultCount = int.MaxValue, CancellationToken
        cancellationToken = default)
        {
            // The last argument is the sorting string, which cannot bind to withDetails. That
            // makes this call go to the query-returning overload, not back into this method.
            var queryWithForms = await GetListWithFormsAsync(
             begin, end, roomId, roomAreaId, filterText, name, specification,
            singleLimitMin, singleLimitMax,
            warrantyMin, warrantyMax, warrantyType,
            isMustReturned, isSupportScanning, productCode, supplierId, productCategoryId, productFactoryId, ids, sorting);

            // Paging runs on the already sorted query built by the IQueryable GetListWithFormsAsync.
            var data = await queryWithForms
              .PageBy( skipCount, maxResultCount)
              .ToListAsync(GetCancellationToken(cancellationToken));

            // Rows are processed one after another, with one awaited stock lookup per row.
            foreach (var d in data) {
                // Without roomId, StockWithRooms keeps whatever the query produced. With roomId,
                // it is replaced by stock for that room only; roomAreaId is not passed on.
                if (roomId != null) {
                    d.StockWithRooms = await GetProductStockInRoomsAsync(d.Product.Id, new List<Guid>() { roomId.Value });
                }
            }
            // The list length is at most maxResultCount, and the rows keep the order from the
            // sorted query.
            return data;
        }

    }
}
