/*
 * Declares queries over check forms: a filtered, paged list with a matching count, a lookup by
 * batch, the products listed on one form with their own count and paging, and the forms of one
 * job.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.StoreCheckForms;

public interface IStoreCheckFormRepository : IRepository<StoreCheckForm, Guid>
{
    /// <summary>
    /// Takes sorting, maxResultCount and skipCount in that order, unlike GetProductsAsync below,
    /// and includeDetails defaults to false here.
    /// </summary>
    Task<List<StoreCheckForm>> GetListAsync(string? filterText = null, Guid? roomId = null, Guid? planId = null, Guid? jobId = null, Guid? userId = null, string? userName = null, StoreCheckFormStatus? status = null, List<Guid>? ids = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, bool includeDetails = false, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(string? filterText = null, Guid? roomId = null, Guid? planId = null, Guid? jobId = null, Guid? userId = null, string? userName = null, StoreCheckFormStatus? status = null, List<Guid>? ids = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Here includeDetails defaults to true, the opposite of GetListAsync.
    /// </summary>
    Task<StoreCheckForm> FindByBatch(string batch, bool includeDetails = true, CancellationToken cancellationToken = default);

    Task<int> GetProductCountAsync(Guid formId, CancellationToken cancellationToken = default);

    Task<List<StoreCheckFormProduct>> GetProductsAsync(Guid formId, string? sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue, CancellationToken cancellationToken = default);

    Task<List<StoreCheckForm>> GetListByJobIdAsync(Guid jobId, CancellationToken cancellationToken = default);
}
