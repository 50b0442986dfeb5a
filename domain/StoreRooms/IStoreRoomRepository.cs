/*
 * Declares the filtered, paged list and count of store rooms, filtered by name, code, position,
 * maxLimit, enabled flag, organization unit and description.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.StoreRooms;

public interface IStoreRoomRepository : IRepository<StoreRoom, Guid>
{
    /// <summary>
    /// maxLimit is a string here, as it is in StoreRoom, so it is passed as text rather than as a
    /// number.
    /// </summary>
    Task<List<StoreRoom>> GetListAsync(string? filterText = null, string? name = null, string? code = null, string? position = null, string? maxLimit = null, bool? isEnabled = null, Guid? organizationUnitId = null, string? description = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(string? filterText = null, string? name = null, string? code = null, string? position = null, string? maxLimit = null, bool? isEnabled = null, Guid? organizationUnitId = null, string? description = null, CancellationToken cancellationToken = default);
}
