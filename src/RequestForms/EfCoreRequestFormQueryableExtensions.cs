/*
 * Lets a RequestForm query optionally load its items, each item's product and room navigations,
 * and its attachments.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.RequestForms
{
    /// <summary>
    /// RequestForm 的 EF Core 查询扩展方法类。
    /// </summary>
    public static class EfCoreRequestFormQueryableExtensions
    {
        /// <summary>
        /// 包含详细信息（Items、Attachments, ToRoom, ToRoomArea）。
        /// </summary>
        public static IQueryable<RequestForm> IncludeDetails(this IQueryable<RequestForm> query, bool includeDetails = true)
        {
            // False returns the query untouched, skipping all joins.
            if (!includeDetails)
            {
                return query;
            }

            // Items is repeated because each ThenInclude chain reaches one navigation; EF Core
            // merges the repeated path.
            return query
                .Include(x => x.Items).ThenInclude(x => x.Product)

                .Include(x => x.Items).ThenInclude(x => x.Room)
                .Include(x => x.Items).ThenInclude(x => x.ToRoom)
                .Include(x => x.Items).ThenInclude(x => x.ToRoomArea)

                .Include(x => x.Attachments);
        }
    }
}
