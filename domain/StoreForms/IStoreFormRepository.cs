/*
 * Declares queries over stock movement forms: a list and count that share one long filter set, a
 * list and count of forms for a product in a time range with each form paired with its snapshot
 * rows, and a check whether any form refers to a room.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.StoreForms;

public interface IStoreFormRepository : IRepository<StoreForm, Guid>
{
    /// <summary>
    /// formType is an array, so one call can ask for several form types, for example PurchaseIn and
    /// TransferIn together.
    /// </summary>
    Task<List<StoreForm>> GetListAsync(string? filterText = null, string? batch = null, Guid? requestFormId = null, StoreFormType[]? formType = null, Guid? operatorId = null, DateTime? operationTimeMin = null, DateTime? operationTimeMax = null, Guid? roomId = null, Guid? organizationUnitId = null, bool? isReturned = null, bool? isNeedReturn = null, bool? isReturnedMaterial = null, Guid? creatorId = null, string? assetCode = null, Guid? deviceId = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, bool includeDetails = false, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(string? filterText = null, string? batch = null, Guid? requestFormId = null, StoreFormType[]? formType = null, Guid? operatorId = null, DateTime? operationTimeMin = null, DateTime? operationTimeMax = null, Guid? roomId = null, Guid? organizationUnitId = null, bool? isReturned = null, bool? isNeedReturn = null, bool? isReturnedMaterial = null, Guid? creatorId = null, string? assetCode = null, Guid? deviceId = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike the other queries here, this one and GetCountByProductAsync take no
    /// CancellationToken, and productId, begin and end have no defaults.
    /// </summary>
    Task<List<StoreFormWithProductSnapshoot>> GetListByProductAsync(Guid? productId, DateTime? begin, DateTime? end, Guid? roomId = null, string? sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue, bool includeDetails = false);

    Task<int> GetCountByProductAsync(Guid? productId, DateTime? begin, DateTime? end, Guid? roomId = null, bool includeDetails = false);

    Task<bool> HasRoomIdAsync(Guid roomId);
}
