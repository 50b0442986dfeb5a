/*
 * Declares the filtered, paged list and count of room areas, filtered by room, name, spell, parent
 * and a list of category ids.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.StoreRoomAreas;

public interface IStoreRoomAreaRepository : IRepository<StoreRoomArea, Guid>
{
    /// <summary>
    /// categoryIds is a list, so one call can name several categories at once.
    /// </summary>
    Task<List<StoreRoomArea>> GetListAsync(string? filterText = null, Guid? roomId = null, string? areaName = null, string? spell = null, Guid? parentId = null, List<Guid>? categoryIds = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(string? filterText = null, Guid? roomId = null, string? areaName = null, string? spell = null, Guid? parentId = null, List<Guid>? categoryIds = null, CancellationToken cancellationToken = default);
}
