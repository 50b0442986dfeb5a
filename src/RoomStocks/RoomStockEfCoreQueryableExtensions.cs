/*
 * Gives RoomStock queries an IncludeDetails extension that returns the query exactly as given,
 * whatever the include flag is.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace Jalrinix.SparePartManagement.RoomStocks;

public static class RoomStockEfCoreQueryableExtensions
{
    public static IQueryable<RoomStock> IncludeDetails(this IQueryable<RoomStock> queryable, bool include = true)
    {
        return queryable;
    }
}
