/*
 * Queries suppliers with a free-text search and per-field substring filters, plus paging and
 * sorting. It also offers a lookup by id that returns an untracked entity. GetListAsync and
 * GetCountAsync both apply the same ApplyFilter, so the count a caller shows alongside a page
 * always agrees with the filters behind it.
 */
using Jalrinix.SparePartManagement.Suppliers;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using JetBrains.Annotations;
using Microsoft.EntityFrameworkCore;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Jalrinix.SparePartManagement.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.Suppliers
{
    public class EfCoreSupplierRepository : EfCoreRepository<ISparePartManagementDbContext, Supplier, Guid>, ISupplierRepository
    {
        public EfCoreSupplierRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        public async Task<List<Supplier>> GetListAsync(
           string filterText = null,
           string supplierName = null,
           string supplierCode = null,
           string supplierAddress = null,
           string contacts = null,
           string tel = null,
           string sorting = null,
           int maxResultCount = int.MaxValue,
           int skipCount = 0,
           CancellationToken cancellationToken = default)
        {
            // No Include is applied here, so only the supplier's own columns are loaded.
            var query = await GetQueryableAsync();
            query = ApplyFilter(query, filterText, supplierName, supplierCode, supplierAddress, contacts, tel);
            // Sorting text is interpreted by Dynamic LINQ and has to name Supplier properties;
            // when it is blank, SupplierConsts supplies the default order.
            query = query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? SupplierConsts.GetDefaultSorting(false) : sorting);
            // Paging runs after filtering and ordering. For example, skipCount 0 and
            // maxResultCount 25 return the first 25 matching suppliers in sorted order.
            return await query.PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
        }

        public async Task<long> GetCountAsync(
            string filterText = null,
            string supplierName = null,
            string supplierCode = null,
            string supplierAddress = null,
            string contacts = null,
            string tel = null,
            CancellationToken cancellationToken = default)
        {
            // Counting needs no ordering or paging, so the raw set is filtered and counted
            // directly.
            IQueryable<Supplier> query = await GetDbSetAsync();
            query = ApplyFilter(query, filterText, supplierName, supplierCode, supplierAddress, contacts, tel);
            return await query.LongCountAsync(GetCancellationToken(cancellationToken));
        }

        protected virtual IQueryable<Supplier> ApplyFilter(
            IQueryable<Supplier> query,
            string filterText,
            string supplierName = null,
            string supplierCode = null,
            string supplierAddress = null,
            string contacts = null,
            string tel = null)
        {
            // filterText succeeds when any one of the five text fields contains it. Each non-blank
            // specific parameter then narrows the result further, and all conditions are combined
            // with AND.
            return query
                .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.SupplierName.Contains(filterText) || e.SupplierCode.Contains(filterText) || e.SupplierAddress.Contains(filterText) || e.Contacts.Contains(filterText) || e.Tel.Contains(filterText))
                .WhereIf(!string.IsNullOrWhiteSpace(supplierName), e => e.SupplierName.Contains(supplierName))
                .WhereIf(!string.IsNullOrWhiteSpace(supplierCode), e => e.SupplierCode.Contains(supplierCode))
                .WhereIf(!string.IsNullOrWhiteSpace(supplierAddress), e => e.SupplierAddress.Contains(supplierAddress))
                .WhereIf(!string.IsNullOrWhiteSpace(contacts), e => e.Contacts.Contains(contacts))
                .WhereIf(!string.IsNullOrWhiteSpace(tel), e => e.Tel.Contains(tel));
        }

        public async Task<Supplier> FindNoTrackingAsync(Guid id, CancellationToken cancellationToken = default)
        {
            // AsNoTracking keeps the returned supplier out of the change tracker, so edits to it
            // are not saved by the unit of work unless it is attached again. The method returns
            // null when no supplier has that id.
            return await (await GetQueryableAsync()).AsNoTracking().FirstOrDefaultAsync(x => x.Id == id, GetCancellationToken(cancellationToken));

        }
    }
}
