/*
 * Declares manufacturer queries: GetListAsync filters by free text and per-field values, then
 * sorts and pages, while GetCountAsync takes the same filters in the same order without sorting or
 * paging, so one filter set yields a page and its total.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.ProductFactories;

public interface IProductFactoryRepository : IRepository<ProductFactory, Guid>
{
    Task<List<ProductFactory>> GetListAsync(string? filterText = null, string? factoryName = null, string? factoryCode = null, string? address = null, string? contacts = null, string? tel = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(string? filterText = null, string? factoryName = null, string? factoryCode = null, string? address = null, string? contacts = null, string? tel = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// The result is nullable, so callers must handle an id with no factory.
    /// </summary>
    Task<ProductFactory?> FindNoTrackingAsync(Guid id, CancellationToken cancellationToken = default);
}
