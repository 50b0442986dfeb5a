/*
 * Adds an opt-in eager load for store check plan queries: when requested it loads each plan's
 * items and each item's room, and otherwise returns the query unchanged.
 */
using Jalrinix.SparePartManagement.StoreRooms;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace Jalrinix.SparePartManagement.StoreChecks;

public static class EfCoreStoreCheckPlanQueryableExtensions
{
    public static IQueryable<StoreCheckPlan> IncludeDetails(
        this IQueryable<StoreCheckPlan> query,
        bool includeDetails = true)
    {
        if (!includeDetails)
        {
            return query;
        }

        return query.Include(x => x.Items)
            .ThenInclude(x => x.Room);
    }
}
