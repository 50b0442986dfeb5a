/*
 * Declares the filtered, paged list and count of tags, filtered by text, name and a usage count
 * range.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.Tags;

public interface ITagRepository : IRepository<Tag, Guid>
{
    /// <summary>
    /// usageCountMin and usageCountMax are nullable, so either end of the range can be left open.
    /// </summary>
    Task<List<Tag>> GetListAsync(string? filterText = null, string? name = null, int? usageCountMin = null, int? usageCountMax = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(string? filterText = null, string? name = null, int? usageCountMin = null, int? usageCountMax = null, CancellationToken cancellationToken = default);
}
