/*
 * Declares request form queries: a filtered, sorted and paged list, a count over the same filters,
 * and a count by creation time. Filters cover text fields, date ranges, state, form and business
 * type, an ids array and a userId, all defaulting to null.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.RequestForms;

public interface IRequestFormRepository : IRepository<RequestForm, Guid>
{
    /// <summary>
    /// includeDetails defaults to false; maxResultCount precedes skipCount when passed by position.
    /// </summary>
    Task<List<RequestForm>> GetListAsync(string? filterText = null, string? title = null, Guid? roomId = null, Guid? requestUserId = null, DateTime? requestDateMin = null, DateTime? requestDateMax = null, string? requestUserName = null, RequestFormState? state = null, Guid? toRoomId = null, RequestFormType? formType = null, string? code = null, Guid? requestOrganizationUnitId = null, string? requestOrganizationUnitName = null, string? userPlace = null, string? cancelRemark = null, string? dockNo = null, DateTime? planUseTimeMin = null, DateTime? planUseTimeMax = null, string? remark = null, Guid[]? ids = null, Guid? userId = null, RequestFormBusinessType? businessType = null, string? businessKey = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, bool includeDetails = false, CancellationToken cancellationToken = default);

    /// <summary>
    /// Mirrors GetListAsync's filters in order, without sorting, paging or includeDetails, so a
    /// page and its total share one argument set.
    /// </summary>
    Task<long> GetCountAsync(string? filterText = null, string? title = null, Guid? roomId = null, Guid? requestUserId = null, DateTime? requestDateMin = null, DateTime? requestDateMax = null, string? requestUserName = null, RequestFormState? state = null, Guid? toRoomId = null, RequestFormType? formType = null, string? code = null, Guid? requestOrganizationUnitId = null, string? requestOrganizationUnitName = null, string? userPlace = null, string? cancelRemark = null, string? dockNo = null, DateTime? planUseTimeMin = null, DateTime? planUseTimeMax = null, string? remark = null, Guid[]? ids = null, Guid? userId = null, RequestFormBusinessType? businessType = null, string? businessKey = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes one required time and returns an int, unlike GetCountAsync's long.
    /// </summary>
    Task<int> GetCountByCreationTimeAsync(DateTime time, CancellationToken cancellationToken = default);
}
