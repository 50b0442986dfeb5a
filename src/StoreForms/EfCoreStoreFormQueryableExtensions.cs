/*
 * Builds the eager-loading query for StoreForm: when details are wanted, each item is loaded with
 * its product, room, room area and SKU, and the form's images are loaded too.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.StoreForms
{
    public static class EfCoreStoreFormQueryableExtensions
    {
        /// <summary>
        /// Request出库申请单,退还单,维修单 包括 出库,退还,维修
        /// </summary>
        /// <param name="query"></param>
        /// <param name="includeDetails"></param>
        /// <returns></returns>
        public static IQueryable<StoreForm> IncludeDetails(this IQueryable<StoreForm> query, bool includeDetails = true)
        {
            // Passing false returns the query unchanged, so only the form rows are loaded.
            if (!includeDetails)
            {
                return query;
            }
            // Include(x => x.Items) is repeated because each ThenInclude branches from the
            // navigation before it; restarting from Items lets four sibling navigations load, and
            // EF Core joins Items only once.
            return query
              .Include(x => x.Items)
                  .ThenInclude(x => x.Product)
              .Include(x => x.Items)
                  .ThenInclude(x => x.Room)
              .Include(x => x.Items)
                  .ThenInclude(x => x.RoomArea)
              .Include(x => x.Items)
                        .ThenInclude(x => x.ProductSku) 
              .Include(x => x.Images); 
        }
    }
}
