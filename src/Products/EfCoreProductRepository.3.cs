/*
 * Reads products and their stock from the EF Core context for the product repository. The list and
 * count methods come in pairs that share the same Where clause, so a caller can fetch one page
 * with the first and the total with the second. Child lookups match on ParentId one level deep,
 * and GetChildrenStockInRoomAreaAsync builds on GetChildrenAsync to sum each child's ProductSkus
 * rows on one shelf. ApplyFilter narrows the left-joined rows that
 * GetQueryForNavigationPropertiesAsync produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using System.Linq.Dynamic.Core;
using Microsoft.Extensions.DependencyInjection;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Jalrinix.Abp.Trees.EntityFrameworkCore;
using Volo.Abp;

namespace Jalrinix.SparePartManagement.Products
{
    public partial class EfCoreProductRepository : EfCoreRepository<ISparePartManagementDbContext, Product, Guid>, IProductRepository
    {
        /// <summary>
        /// Builds a query that wraps each product in a ProductWithForms. Of its arguments, only
        /// begin, end, roomId and roomAreaId reach the result, where they are copied onto every
        /// row.
        /// </summary>
        private async Task<IQueryable<ProductWithForms>> GetQueryWithForms(DateTime? begin, DateTime? end, Guid? roomId, Guid? roomAreaId, string? filterText = null, string? name = null, string? specification = null, decimal? singleLimitMin = null, decimal? singleLimitMax = null, int? warrantyMin = null, int? warrantyMax = null, WarrantyTypes? warrantyType = null, bool? isMustReturned = null, bool? isSupportScanning = null, string? productCode = null, Guid? supplierId = null, Guid? productCategoryId = null, Guid? productFactoryId = null, List<Guid>? ids = null, string? sorting = null)
        {
            // CurrentStocks is included twice so that both RoomArea and Room are loaded beneath
            // it, since each ThenInclude follows only one path. ShowAll is fixed to false on every
            // row.
            var query = from product in (await GetQueryableAsync()).Include(x => x.CurrentStocks).ThenInclude(x => x.RoomArea).Include(x => x.CurrentStocks).ThenInclude(x => x.Room) select new ProductWithForms() { Product = product, ShowAll = false, Begin = begin, End = end, RoomId = roomId, RoomAreaId = roomAreaId };
            return query;
        }

        /// <summary>
        /// Each join is turned into a left outer join by the join-into and DefaultIfEmpty pair. A
        /// product with no supplier, category or factory still appears, with null in that property,
        /// instead of being dropped.
        /// </summary>
        protected virtual async Task<IQueryable<ProductWithNavigationProperties>> GetQueryForNavigationPropertiesAsync()
        {
            return from product in await GetQueryableAsync()
                   join supplier in (await GetDbContextAsync()).Set<Jalrinix.SparePartManagement.Suppliers.Supplier>() on product.SupplierId equals supplier.Id into suppliers
                   from supplier in suppliers.DefaultIfEmpty()
                   join productCategory in (await GetDbContextAsync()).Set<Jalrinix.SparePartManagement.ProductCategories.ProductCategory>() on product.ProductCategoryId equals productCategory.Id into productCategories
                   from productCategory in productCategories.DefaultIfEmpty()
                   join productFactory in (await GetDbContextAsync()).Set<Jalrinix.SparePartManagement.ProductFactories.ProductFactory>() on product.ProductFactoryId equals productFactory.Id into productFactories
                   from productFactory in productFactories.DefaultIfEmpty()
                   select new ProductWithNavigationProperties { Product = product, Supplier = supplier, ProductCategory = productCategory, ProductFactory = productFactory };
        }

        /// <summary>
        /// Each WhereIf adds its predicate only when its condition is true, so null or blank
        /// arguments leave the query unchanged. String filters use Contains, which matches
        /// substrings. A Guid.Empty id is treated the same as no id. An empty but non-null ids list
        /// matches no rows.
        /// </summary>
        protected virtual IQueryable<ProductWithNavigationProperties> ApplyFilter(IQueryable<ProductWithNavigationProperties> query, string? filterText = null, string? name = null, string? specification = null, decimal? singleLimitMin = null, decimal? singleLimitMax = null, int? warrantyMin = null, int? warrantyMax = null, WarrantyTypes? warrantyType = null, bool? isMustReturned = null, bool? isSupportScanning = null, string? productCode = null, Guid? supplierId = null, Guid? productCategoryId = null, Guid? productFactoryId = null, List<Guid>? ids = null, bool ignoreEmptyStock = false)
        {
            // The free-text filter matches if the text occurs in any one of the seven listed text
            // columns.
            return query
                .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.Product.Name.Contains(filterText) || e.Product.Specification.Contains(filterText) || e.Product.Remark.Contains(filterText) || e.Product.QrCode.Contains(filterText) || e.Product.Unit.Contains(filterText) || e.Product.ProductCode.Contains(filterText) || e.Product.Images.Contains(filterText))
                .WhereIf(!string.IsNullOrWhiteSpace(name), e => e.Product.Name.Contains(name))
                .WhereIf(!string.IsNullOrWhiteSpace(specification), e => e.Product.Specification.Contains(specification))
                .WhereIf(singleLimitMin.HasValue, e => e.Product.SingleLimit >= singleLimitMin!.Value)
                .WhereIf(singleLimitMax.HasValue, e => e.Product.SingleLimit <= singleLimitMax!.Value)
                .WhereIf(warrantyMin.HasValue, e => e.Product.Warranty >= warrantyMin!.Value)
                .WhereIf(warrantyMax.HasValue, e => e.Product.Warranty <= warrantyMax!.Value)
                .WhereIf(warrantyType.HasValue, e => (int?)e.Product.WarrantyType == (int?)warrantyType)
                .WhereIf(isMustReturned.HasValue, e => e.Product.IsMustReturned == isMustReturned!)
                .WhereIf(isSupportScanning.HasValue, e => e.Product.IsSupportScanning == isSupportScanning!)
                .WhereIf(!string.IsNullOrWhiteSpace(productCode), e => e.Product.ProductCode.Contains(productCode))
                .WhereIf(supplierId !=null && supplierId != Guid.Empty, e => e.Supplier != null && e.Supplier.Id == supplierId)
                .WhereIf(productCategoryId != null && productCategoryId != Guid.Empty, e => e.ProductCategory != null && e.ProductCategory.Id == productCategoryId)
                .WhereIf(productFactoryId != null && productFactoryId != Guid.Empty, e => e.ProductFactory != null && e.ProductFactory.Id == productFactoryId)
                .WhereIf(ignoreEmptyStock, x => x.Product.CurrentStock > 0)
                .WhereIf(ids != null, x => ids!.Contains(x.Product.Id));
        }

        /// <summary>
        /// Counts only the direct children of the given product. Grandchildren are not counted
        /// because the match is on ParentId alone.
        /// </summary>
        public virtual async Task<int> GetChildCountAsync(Guid id)
        {
            return await (await GetQueryableAsync()).Where(x => x.ParentId.HasValue && x.ParentId.Value == id).CountAsync();
        }

        public virtual async Task<List<Product>> GetChildrenAsync(Guid id)
        {
            return await (await GetQueryableAsync()).Where(x => x.ParentId.HasValue && x.ParentId.Value == id).ToListAsync();
        }

        /// <summary>
        /// Sums every ProductSkus row of one product whose ShelfId equals roomAreaId. For example,
        /// rows with Num 3 and Num 5 give a TotalQuantity of 8.
        /// </summary>
        public async Task<ProductStockWithRoom> GetProductStockInRoomAreaAsync(Guid productId, Guid roomAreaId)
        {
            var query = (await GetDbContextAsync())
                .ProductSkus.Where(s => s.ProductId == productId)
                .Where(x => x.ShelfId == roomAreaId)
                .Include(x => x.Room)
                .Include(x => x.Product)
                .Include(x => x.RoomArea);
            var stocks = await query.ToListAsync();

            // The product, room and area details come from the first row returned. When no row
            // matches, those details are null, RoomId is Guid.Empty and TotalQuantity is 0,
            // because the sum of an empty list is zero.
            return new ProductStockWithRoom()
            {
                ProductId = productId,
                Product = stocks.FirstOrDefault()?.Product,
                Room = stocks.FirstOrDefault()?.Room,
                RoomId = stocks.FirstOrDefault()?.RoomId ?? Guid.Empty,
                RoomAreaId = stocks.FirstOrDefault()?.ShelfId,
                RoomArea = stocks.FirstOrDefault()?.RoomArea,
                TotalQuantity = stocks.Sum(x => x.Num),
            };
        }

        public async Task<List<ProductStockWithRoom>> GetChildrenStockInRoomAreaAsync(Guid parentProductId, Guid roomAreaId)
        {
            // Only direct children are looked up, so stock held by deeper descendants is not
            // included.
            var children = await GetChildrenAsync(parentProductId).ConfigureAwait(false);
            var ids = children.Select(x => x.Id).ToList();
            // Returning early when there are no children skips a database round trip for an empty
            // id list.
            if (!ids.Any())
            {
                return new List<ProductStockWithRoom>();
            }

            // The ids list is translated into a single IN query over all the children at once.
            var query = (await GetDbContextAsync())
                .ProductSkus.Where(s => ids.Contains(s.ProductId))
                .Where(x => x.ShelfId == roomAreaId)
                .Include(x => x.Product)
                .Include(x => x.Room)
                .Include(x => x.RoomArea);
            var stocks = await query.ToListAsync();

            // Grouping by ProductId gives one entry per child that has stock rows on this shelf.
            // Children without any rows there are left out instead of being reported with zero.
            return stocks.GroupBy(x => x.ProductId).Select(x =>
            {
                // A group is never empty, so this First call cannot throw.
                var s = x.First();
                return new ProductStockWithRoom()
                {
                    ProductId = s.ProductId,
                    Product = s?.Product,
                    Room = s?.Room,
                    RoomId = s?.RoomId ?? Guid.Empty,
                    RoomAreaId = s?.ShelfId,
                    RoomArea = s?.RoomArea,
                    TotalQuantity = x.Sum(q => q.Num),
                };
            }).ToList();
        }

        /// <summary>
        /// The results are ordered by ProductConsts' default sorting string through Dynamic LINQ
        /// before PageBy skips skipCount rows and takes maxResultCount. With the default arguments,
        /// the whole category is returned.
        /// </summary>
        public async Task<List<Product>> GetListByCategoryAsync(Guid categoryId, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .Where(x => x.ProductCategoryId.HasValue && x.ProductCategoryId.Value == categoryId)
                .OrderBy(ProductConsts.GetDefaultSorting(false))
                .PageBy(skipCount, maxResultCount)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Uses the same category predicate as GetListByCategoryAsync, so the count matches the
        /// total number of rows that method can page through.
        /// </summary>
        public async Task<int> GetCountByCategoryAsync(Guid categoryId, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .Where(x => x.ProductCategoryId.HasValue && x.ProductCategoryId.Value == categoryId)
                .CountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Filters on the product's CurrentRoomId. A null or blank sorting argument falls back to
        /// the default sorting. Any other value is passed to Dynamic LINQ as an ordering
        /// expression.
        /// </summary>
        public async Task<List<Product>> GetListInRoomAsync(Guid roomId, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default)
        {
            var query = (await GetDbContextAsync()).Products
                .Where(x => x.CurrentRoomId == roomId);

            return await query
                .OrderBy(string.IsNullOrWhiteSpace(sorting) ? ProductConsts.GetDefaultSorting(false) : sorting)
                .PageBy(skipCount, maxResultCount)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Uses the same CurrentRoomId predicate as GetListInRoomAsync, for paging totals.
        /// </summary>
        public async Task<int> GetCountInRoomAsync(Guid roomId, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .Where(x => x.CurrentRoomId == roomId)
                .CountAsync(GetCancellationToken(cancellationToken));
        }
    }
}
