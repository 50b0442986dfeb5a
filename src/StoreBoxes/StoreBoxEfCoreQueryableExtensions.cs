/*
 * Extends StoreBox queries to eagerly load the Suggests collection. When include is false, the
 * query is returned untouched.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace Jalrinix.SparePartManagement.StoreBoxes;

public static class StoreBoxEfCoreQueryableExtensions
{
    public static IQueryable<StoreBox> IncludeDetails(this IQueryable<StoreBox> queryable, bool include = true)
    {
        if (!include)
        {
            return queryable;
        }
        return queryable.Include(x => x.Suggests);
    }
}
