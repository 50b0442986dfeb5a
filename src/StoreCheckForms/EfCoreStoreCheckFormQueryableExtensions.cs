/*
 * Builds the eager-loading shape for StoreCheckForm queries: the room, plan, job and users, plus
 * each item with that item's product, area, SKU and room. Passing false leaves the query as given.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace Jalrinix.SparePartManagement.StoreCheckForms;

public static class EfCoreStoreCheckFormQueryableExtensions
{
    public static IQueryable<StoreCheckForm> IncludeDetails(this IQueryable<StoreCheckForm> query, bool includeDetails = true)
    {
        if (!includeDetails)
        {
            return query;
        }

        // Items is included four times because each ThenInclude extends only the Include just
        // before it. EF Core merges the repeated Items paths into one.
        return query
            .Include(x => x.Room)
            .Include(x => x.Plan)
            .Include(x => x.Job)
            .Include(x => x.Users)
            .Include(x => x.Items).ThenInclude(x => x.Product)
            .Include(x => x.Items).ThenInclude(x => x.RoomArea)
            .Include(x => x.Items).ThenInclude(x => x.ProductSku)
            .Include(x => x.Items).ThenInclude(x => x.Room)
            ;
    }

}
