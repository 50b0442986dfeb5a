/*
 * Reads SKU stock rows through Entity Framework Core. The list and count queries share one filter
 * builder, so a page and its total count use the same criteria. Only the list query eager-loads
 * related entities, sorts and pages. Two narrower queries sum a product's quantity and fetch rows
 * for a set of products at one room, shelf and production date.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.ProductSkus
{
    public class EfCoreProductSkuRepository:EfCoreRepository<ISparePartManagementDbContext,ProductSku,Guid>,IProductSkuRepository
    {
        public EfCoreProductSkuRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        public async Task<List<ProductSku>> GetListAsync(
            Guid? productId = null,
            DateTime? productionDateMin = null,
            DateTime? productionDateMax = null,
            Guid? roomId = null,
            Guid? shelfId = null,
            decimal? numMin = null,
            decimal? numMax = null,
            bool ignoreEmpty = false,
            string? sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            bool includeDetails = false,
            CancellationToken cancellationToken = default)
        {
            // Eager loading is added before filtering. With includeDetails false, the queryable
            // passes through as is.
            var query =(await GetQueryableAsync()).IncludeDetails(includeDetails);
            // A null or whitespace sorting string falls back to the default order; otherwise the
            // string is parsed as a Dynamic LINQ ordering expression. PageBy then skips skipCount
            // rows and takes maxResultCount rows, so the defaults of 0 and int.MaxValue return
            // every match.
            return await ApplyFilter(query,
                productId,
                productionDateMin,
                productionDateMax,
                roomId,
                shelfId,
                numMin,
                numMax,
                ignoreEmpty
            ).OrderBy(string.IsNullOrWhiteSpace(sorting) ? ProductSkuConsts.GetDefaultSorting(false) : sorting).PageBy(skipCount,maxResultCount)
            .ToListAsync(cancellationToken);
        }

        public async Task<long> GetCountAsync(Guid? productId = null, DateTime? productionDateMin = null, DateTime? productionDateMax = null, Guid? roomId = null, Guid? shelfId = null, decimal? numMin = null, decimal? numMax = null, bool ignoreEmpty = false, CancellationToken cancellationToken = default)
        {
            // Counting starts from the DbSet with no includes, since loading related entities
            // would not change the number of rows.
            var query =await GetDbSetAsync();

            return await ApplyFilter(query,
                productId,
                productionDateMin,
                productionDateMax,
                roomId,
                shelfId,
                numMin,
                numMax,
                ignoreEmpty
                ).LongCountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Each null id or bound leaves its filter off, and the bounds are inclusive. For example,
        /// numMin 0 and numMax 5 keep Num values 0 through 5. ignoreEmpty adds Num &gt; 0 on top,
        /// so the zero rows are dropped even when numMin allows them.
        /// </summary>
        protected virtual IQueryable<ProductSku> ApplyFilter(
            IQueryable<ProductSku> query,
            Guid? productId = null,
            DateTime? productionDateMin = null,
            DateTime? productionDateMax = null,
            Guid? roomId = null,
            Guid? shelfId = null,
            decimal? numMin = null,
            decimal? numMax = null,
            bool ignoreEmpty = false)
        {
            return query.WhereIf(productId.HasValue, e => e.ProductId == productId)
                .WhereIf(productionDateMin.HasValue, e => e.ProductionDate >= productionDateMin!.Value)
                .WhereIf(productionDateMax.HasValue, e => e.ProductionDate <= productionDateMax!.Value)
                .WhereIf(roomId.HasValue, e => e.RoomId == roomId)
                .WhereIf(shelfId.HasValue, e => e.ShelfId == shelfId)
                .WhereIf(numMin.HasValue, e => e.Num >= numMin!.Value)
                .WhereIf(numMax.HasValue, e => e.Num <= numMax!.Value)
                .WhereIf(ignoreEmpty,e => e.Num > 0);
        }

        /// <summary>
        /// Adds up Num over the product's SKU rows in every room and shelf.
        /// </summary>
        public async Task<decimal> SumAsync(Guid productId)
        {
            return await (await GetQueryableAsync()).Where(x => x.ProductId == productId).SumAsync(x => x.Num);
        }

        public async Task<List<ProductSku>> GetChildrenAsync(List<Guid> childrenProductIds, Guid roomId, Guid shelfId, DateTime? productDate = null)
        {
            // Keeps rows whose product id is in the list and that sit at the given room and shelf.
            // The production date is matched for equality as well, so a batch of the same product
            // with another date is not returned.
            return await (await GetQueryableAsync()).Where(x=>childrenProductIds.Contains(x.ProductId)).Where(x => x.RoomId == roomId)
                .Where(x => x.ShelfId == shelfId)
                .Where(x => x.ProductionDate == productDate).ToListAsync();
        }
    }
}
