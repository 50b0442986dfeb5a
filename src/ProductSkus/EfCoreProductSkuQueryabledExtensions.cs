/*
 * Adds an opt-in eager-load step for SKU queries: when asked, the product, room and room-area
 * navigations are loaded with each SKU; otherwise the query is returned untouched.
 */
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace Jalrinix.SparePartManagement.ProductSkus
{
    public static class EfCoreProductSkuQueryabledExtensions
    {
        public static IQueryable<ProductSku> IncludeDetails(this IQueryable<ProductSku> query, bool includeDetails = true)
        {
            if (!includeDetails)
            {
                return query;
            }

            return query.Include(x => x.Product).Include(x => x.Room).Include(x => x.RoomArea);
        }
    }
}
