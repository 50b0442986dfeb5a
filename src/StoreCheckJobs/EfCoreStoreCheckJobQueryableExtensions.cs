/*
 * Adds optional eager loading to StoreCheckJob queries. When includeDetails is true, the related
 * Plan and Room are joined in; when it is false, the query is returned unchanged.
 */
using System.Linq;
using Jalrinix.SparePartManagement.StoreChecks;
using Jalrinix.SparePartManagement.StoreRooms;
using Microsoft.EntityFrameworkCore;
namespace Jalrinix.SparePartManagement.StoreCheckJobs
{
    public static class EfCoreStoreCheckJobQueryableExtensions
    {
        public static IQueryable<StoreCheckJob> IncludeDetails(this IQueryable<StoreCheckJob> query, bool includeDetails = true)
        {
            if (!includeDetails)
            {
                return query;
            }

            return query
                .Include(x => x.Plan).Include(x => x.Room)/*包含子表*/
                ;
        }
    }
}
