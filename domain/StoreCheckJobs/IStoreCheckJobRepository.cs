/*
 * Declares the filtered, paged list and matching count of check jobs, filtered by plan, room,
 * start and end date ranges, status and expiry.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.StoreCheckJobs;

public interface IStoreCheckJobRepository : IRepository<StoreCheckJob, Guid>
{
    /// <summary>
    /// Each date filter comes as a Min and Max pair, and expired is a nullable bool, so it can be
    /// left unset as well as asked true or false.
    /// </summary>
    Task<List<StoreCheckJob>> GetListAsync(string? filterText = null, Guid? planId = null, Guid? roomId = null, DateTime? dateBeginMin = null, DateTime? dateBeginMax = null, DateTime? dateEndMin = null, DateTime? dateEndMax = null, StoreCheckJobStatus? status = null, bool? expired = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, bool includeDetails = false, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(string? filterText = null, Guid? planId = null, Guid? roomId = null, DateTime? dateBeginMin = null, DateTime? dateBeginMax = null, DateTime? dateEndMin = null, DateTime? dateEndMax = null, StoreCheckJobStatus? status = null, bool? expired = null, CancellationToken cancellationToken = default);
}
