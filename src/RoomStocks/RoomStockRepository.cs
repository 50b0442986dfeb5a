/*
 * Reads RoomStock rows through an EF Core repository, telling rows apart by which optional keys
 * are set: neither area nor product marks a room-level row, area only an area-level row, product
 * only a room product row, both an area product row. Each Find method pins one of these four
 * shapes and returns the first match or null. GetListAsync filters more loosely, and the overall
 * total sums only room-level rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.RoomStocks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.RoomStocks
{
    public class RoomStockRepository : EfCoreRepository<ISparePartManagementDbContext, RoomStock, Guid>, IRoomStockRepository
    {
        public RoomStockRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }

        /// <summary>
        /// Both keys must be set and match, so area-level rows and room product rows never match.
        /// </summary>
        public async Task<RoomStock> FindRoomAreaProductStockAsync(Guid roomId, Guid roomAreaId, Guid productId, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .FirstOrDefaultAsync(x => x.RoomId == roomId && x.RoomAreaId.HasValue && x.RoomAreaId.Value == roomAreaId && x.ProductId.HasValue && x.ProductId.Value == productId, GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Requires a null ProductId, so the area's per-product rows are excluded.
        /// </summary>
        public async Task<RoomStock> FindRoomAreaStockAsync(Guid roomId, Guid roomAreaId, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .FirstOrDefaultAsync(x => x.RoomId == roomId && x.RoomAreaId.HasValue && x.RoomAreaId.Value == roomAreaId && !x.ProductId.HasValue, GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Requires a null RoomAreaId, so area-specific rows for the product are skipped.
        /// </summary>
        public async Task<RoomStock> FindRoomProductStockAsync(Guid roomId, Guid productId, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .FirstOrDefaultAsync(x => x.RoomId == roomId && !x.RoomAreaId.HasValue && x.ProductId.HasValue && x.ProductId.Value == productId, GetCancellationToken(cancellationToken));
        }

        public async Task<RoomStock> FindRoomStockAsync(Guid roomId, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .FirstOrDefaultAsync(x => x.RoomId == roomId && !x.RoomAreaId.HasValue && !x.ProductId.HasValue, GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// An omitted filter is dropped, not matched against null: roomAreaId A with no productId
        /// returns A's area-level row and all of A's product rows.
        /// </summary>
        public async Task<List<RoomStock>> GetListAsync(Guid roomId, Guid? roomAreaId = null, Guid? productId = null, CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .Where(x => x.RoomId == roomId)
                .WhereIf(roomAreaId.HasValue, x => x.RoomAreaId == roomAreaId)
                .WhereIf(productId.HasValue, x => x.ProductId == productId)
                .ToListAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Only rows with both keys null are summed, leaving area and product rows out of the
        /// total.
        /// </summary>
        public async Task<decimal> GetStockForAllRoomAsync(CancellationToken cancellationToken = default)
        {
            return await (await GetQueryableAsync())
                .Where(x => !x.RoomAreaId.HasValue && !x.ProductId.HasValue)
                .SumAsync(x => x.TotalQuantity, GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Overrides the base detail query so reads that ask for details get the included
        /// navigations.
        /// </summary>
        public override async Task<IQueryable<RoomStock>> WithDetailsAsync()
        {
            return (await GetQueryableAsync()).IncludeDetails();
        }
    }
}
