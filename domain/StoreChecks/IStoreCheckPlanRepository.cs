/*
 * Declares the filtered, paged list and count of check plans, filtered by text, start date range,
 * plan type and status.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.StoreChecks;

public interface IStoreCheckPlanRepository : IRepository<StoreCheckPlan, Guid>
{
    /// <summary>
    /// The paging defaults, skip 0 and int.MaxValue, ask for every matching plan when no paging is
    /// given.
    /// </summary>
    Task<List<StoreCheckPlan>> GetListAsync(string? filterText = null, DateTime? dateBeginMin = null, DateTime? dateBeginMax = null, StoreCheckPlanType? planType = null, StoreCheckPlanStatus? status = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, bool includeDetails = false, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(string? filterText = null, DateTime? dateBeginMin = null, DateTime? dateBeginMax = null, StoreCheckPlanType? planType = null, StoreCheckPlanStatus? status = null, CancellationToken cancellationToken = default);
}
