/*
 * Adds eager loading to StoreRoomArea queries: direct child areas and the area's category links,
 * each with its product category.
 */
using System.Linq;
using Jalrinix.SparePartManagement.ProductCategories;
using Microsoft.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.StoreRoomAreas
{
    public static class EfCoreStoreRoomAreaQueryableExtensions
    {
        /// <summary>
        /// 包含细节
        /// </summary>
        /// <param name="query"></param>
        /// <param name="includeDetails"></param>
        /// <returns></returns>
        public static IQueryable<StoreRoomArea> IncludeDetails(this IQueryable<StoreRoomArea> query, bool includeDetails = true)
        {
            if (!includeDetails)
            {
                return query;
            }
            // Children loads one level only, so grandchildren are not filled in; ThenInclude goes
            // through the link entity to the category it points to.
            return query.Include(x => x.Children)
                .Include(x => x.ProductCategories)
                .ThenInclude(x => x.ProductCategory);
        }
    }
}
