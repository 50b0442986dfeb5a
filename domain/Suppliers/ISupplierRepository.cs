/*
 * Declares the filtered, paged list and count of suppliers, plus a lookup of a single supplier by
 * id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.Suppliers;

public interface ISupplierRepository : IRepository<Supplier, Guid>
{
    /// <summary>
    /// All six text filters default to null, and the paging defaults ask for every row from the
    /// start.
    /// </summary>
    Task<List<Supplier>> GetListAsync(string? filterText = null, string? supplierName = null, string? supplierCode = null, string? supplierAddress = null, string? contacts = null, string? tel = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, CancellationToken cancellationToken = default);

    Task<long> GetCountAsync(string? filterText = null, string? supplierName = null, string? supplierCode = null, string? supplierAddress = null, string? contacts = null, string? tel = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes only an id and an optional token, with no includeDetails flag.
    /// </summary>
    Task<Supplier> FindNoTrackingAsync(Guid id, CancellationToken cancellationToken = default);
}
