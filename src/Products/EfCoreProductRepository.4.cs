/*
 * Totals stock per product for one category in one storeroom: a single query loads the matching
 * SKUs with their room, then grouping and summing happen in memory.
 */
using Jalrinix.Abp.Trees.EntityFrameworkCore;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.Products.Models;
using Jalrinix.SparePartManagement.StoreRooms;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.Products
{
    public partial class EfCoreProductRepository : EfCoreRepository<ISparePartManagementDbContext, Product, Guid>, IProductRepository
    {
        public async Task<List<ProductStockWithRoom>> FindProductCategoryStockInRoomAsync(Guid productCategoryId, Guid roomId)
        {
            // Filtering runs in the database; Include loads Room so the results below can carry
            // it.
            var skus = await (await GetDbContextAsync()).ProductSkus.Where(s => s.Product.ProductCategoryId != null && s.Product.ProductCategoryId == productCategoryId).Where(x => x.RoomId == roomId).Include(x => x.Room).ToListAsync();

            // Gives one entry per product, or an empty list when nothing matches; two SKUs with
            // Num 3 and 4 give TotalQuantity 7.
            return skus.GroupBy(x => x.ProductId).Select(x =>
            {
                // Every loaded SKU matched roomId, so the first one's Room applies to all groups.
                return new ProductStockWithRoom()
                {
                    ProductId = x.Key,
                    RoomId = roomId,
                    Room = skus.FirstOrDefault().Room,
                    TotalQuantity = x.Sum(s => s.Num)
                };
            }).ToList();
        }
    }
}
