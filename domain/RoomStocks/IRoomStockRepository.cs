/*
 * Declares four single-row finds matching RoomStock's levels: room total, area total, product in a
 * room, and product in an area, each with a non-nullable result. GetListAsync takes a required
 * room with optional area and product, and GetStockForAllRoomAsync returns one decimal across all
 * rooms.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.RoomStocks;

public interface IRoomStockRepository : IRepository<RoomStock, Guid>
{
    Task<RoomStock> FindRoomAreaProductStockAsync(Guid roomId, Guid roomAreaId, Guid productId, CancellationToken cancellationToken = default);

    Task<RoomStock> FindRoomAreaStockAsync(Guid roomId, Guid roomAreaId, CancellationToken cancellationToken = default);

    Task<RoomStock> FindRoomProductStockAsync(Guid roomId, Guid productId, CancellationToken cancellationToken = default);

    Task<RoomStock> FindRoomStockAsync(Guid roomId, CancellationToken cancellationToken = default);

    Task<List<RoomStock>> GetListAsync(Guid roomId, Guid? roomAreaId = null, Guid? productId = null, CancellationToken cancellationToken = default);

    Task<decimal> GetStockForAllRoomAsync(CancellationToken cancellationToken = default);
}
