/*
 * Reads store forms through Entity Framework Core for paged lists, counts and a room-usage check.
 * GetListAsync and GetCountAsync share ApplyFilter, so a count with the same arguments matches the
 * list's total before paging. The by-product list and count share GetQueryableByProduct in the
 * same way. Detail loading is chained on through IncludeDetails, and sorting takes dynamic LINQ
 * strings.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Data;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.StoreForms;

public class EfCoreStoreFormRepository : EfCoreRepository<ISparePartManagementDbContext, StoreForm, Guid>, IStoreFormRepository
{
    public EfCoreStoreFormRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider)
    {

    }

    /// <summary>
    /// Routes the base repository's detail-loading reads through the same IncludeDetails call that
    /// the list methods use.
    /// </summary>
    public override async Task<IQueryable<StoreForm>> WithDetailsAsync()
    {
        return (await GetQueryableAsync()).IncludeDetails();
    }

    /// <summary>
    /// Filters, optionally loads details, sorts and pages in the database. A null or blank sorting
    /// string falls back to StoreFormConsts.GetDefaultSorting(false), and any other string is
    /// parsed by dynamic LINQ. With the defaults skipCount 0 and maxResultCount int.MaxValue, the
    /// whole filtered set is returned.
    /// </summary>
    public async Task<List<StoreForm>> GetListAsync(string? filterText = null, string? batch = null, Guid? requestFormId = null, StoreFormType[]? formType = null, Guid? operatorId = null, DateTime? operationTimeMin = null, DateTime? operationTimeMax = null, Guid? roomId = null, Guid? organizationUnitId = null, bool? isReturned = null, bool? isNeedReturn = null, bool? isReturnedMaterial = null, Guid? creatorId = null, string? assetCode = null, Guid? deviceId = null, string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0, bool includeDetails = false, CancellationToken cancellationToken = default)
    {
        var query = await GetQueryableAsync();
        return await ApplyFilter(query, filterText, batch, requestFormId, formType, operatorId, operationTimeMin, operationTimeMax, roomId, organizationUnitId, isReturned, isNeedReturn, isReturnedMaterial, creatorId, assetCode, deviceId)
           .IncludeDetails(includeDetails)
           .OrderBy(sorting.IsNullOrWhiteSpace() ? StoreFormConsts.GetDefaultSorting(false) : sorting!)
           .PageBy(skipCount, maxResultCount)
           .ToListAsync(cancellationToken);
    }
    /// <summary>
    /// Counts with the same filters as GetListAsync but skips sorting, paging and detail loading,
    /// since none of them changes how many root forms match.
    /// </summary>
    public async Task<long> GetCountAsync(string? filterText = null, string? batch = null, Guid? requestFormId = null, StoreFormType[]? formType = null, Guid? operatorId = null, DateTime? operationTimeMin = null, DateTime? operationTimeMax = null, Guid? roomId = null, Guid? organizationUnitId = null, bool? isReturned = null, bool? isNeedReturn = null, bool? isReturnedMaterial = null, Guid? creatorId = null, string? assetCode = null, Guid? deviceId = null, CancellationToken cancellationToken = default)
    {
        var query = await GetDbSetAsync();
        return await ApplyFilter(query, filterText, batch, requestFormId, formType, operatorId, operationTimeMin, operationTimeMax, roomId, organizationUnitId, isReturned, isNeedReturn, isReturnedMaterial, creatorId, assetCode, deviceId)
            .LongCountAsync(GetCancellationToken(cancellationToken));
    }
    /// <summary>
    /// Each WhereIf adds its predicate only when its argument is supplied, and the added predicates
    /// are combined with AND. Free text matches when any one of title, batch, operator name or
    /// remark contains it. A null or empty formType array skips the type filter. Both time bounds
    /// are inclusive, so a min and max of 08:00 keep a form timed exactly 08:00.
    /// </summary>
    protected virtual IQueryable<StoreForm> ApplyFilter(
        IQueryable<StoreForm> query,
        string? filterText,
        string? batch = null,
        Guid? requestFormId = null,
        StoreFormType[]? formType = null,
        Guid? operatorId = null,
        DateTime? operationTimeMin = null,
        DateTime? operationTimeMax = null,
        Guid? roomId = null,
        Guid? organizationUnitId = null,
        bool? isReturned = null,
        bool? isNeedReturn = null,
        bool? isReturnedMaterial = null,
        Guid? creatorId = null,
        string? assetCode = null,
        Guid? deviceId = null)
    {
        // Room and asset code are tested against the form's items. A form passes if any item is in
        // the room, or if any item's AssetCodes text contains the code as a substring, so code A1
        // also matches an item holding A10. Forms with no organization unit or creator never pass
        // those filters. Only null or empty asset codes skip the filter, so a whitespace code
        // still filters.
        return query
            .WhereIf(
                !filterText.IsNullOrWhiteSpace(),
                e => e.Title.Contains(filterText!) || e.Batch.Contains(filterText!) || e.OperatorName.Contains(filterText!) || e.Remark.Contains(filterText!)
            )
            .WhereIf(!string.IsNullOrWhiteSpace(batch), e => e.Batch.Contains(batch!))
            .WhereIf(requestFormId.HasValue, e => e.RequestFormId == requestFormId)
            .WhereIf(!formType.IsNullOrEmpty(), e => formType!.Contains(e.FormType))
            .WhereIf(operatorId.HasValue, e => e.OperatorId == operatorId)
            .WhereIf(operationTimeMin.HasValue, e => e.OperationTime >= operationTimeMin!.Value)
            .WhereIf(operationTimeMax.HasValue, e => e.OperationTime <= operationTimeMax!.Value)
            .WhereIf(roomId.HasValue, x => x.Items.Any(i => i.RoomId == roomId!.Value))
            .WhereIf(organizationUnitId.HasValue, x => x.OrganizationUnitId.HasValue && x.OrganizationUnitId.Value == organizationUnitId!.Value)
            .WhereIf(isReturned.HasValue, x => x.IsReturned == isReturned!.Value)
            .WhereIf(isNeedReturn.HasValue, x => x.IsNeedReturned == isNeedReturn!.Value)
            .WhereIf(isReturnedMaterial.HasValue, x => x.IsReturnedMaterial == isReturnedMaterial!.Value)
            .WhereIf(creatorId.HasValue, x => x.CreatorId.HasValue && x.CreatorId.Value == creatorId!.Value)
            .WhereIf(deviceId.HasValue, x => x.DeviceId == deviceId)
            .WhereIf(!assetCode.IsNullOrEmpty(), x => x.Items.Any(i => !string.IsNullOrEmpty(i.AssetCodes) && i.AssetCodes!.Contains(assetCode!)));
    }

    /// <summary>
    /// Unlike GetListAsync, skipCount comes before maxResultCount here. Without a sorting string,
    /// forms are ordered by CreationTime. Snapshots are then read separately for each form in the
    /// page, so a page of N forms costs N further queries.
    /// </summary>
    public async Task<List<StoreFormWithProductSnapshoot>> GetListByProductAsync(Guid? productId, DateTime? begin, DateTime? end, Guid? roomId = null, string? sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue, bool includeDetails = false)
    {
        var result = new List<StoreFormWithProductSnapshoot>();
        var query = await GetQueryableAsync();
        var dbContext = await GetDbContextAsync();
        query = GetQueryableByProduct(productId, begin, end, roomId, query, includeDetails);

        var storeForms = await query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(StoreForm.CreationTime) : sorting).PageBy(skipCount, maxResultCount).ToListAsync();
        foreach (var form in storeForms)
        {
            // With a null productId neither the forms nor their snapshots are narrowed by product.
            var snapshoots = await dbContext.StoreFormProductSnapshoots.Where(x => x.FormId == form.Id && (productId == null || x.ProductId == productId)).ToListAsync();
            result.Add(new StoreFormWithProductSnapshoot()
            {
                Form = form,
                Snapshoots = snapshoots,
            });
        }
        return result;
    }

    /// <summary>
    /// Uses the same query as GetListByProductAsync but without paging, so the result is that
    /// list's total.
    /// </summary>
    public async Task<int> GetCountByProductAsync(Guid? productId, DateTime? begin, DateTime? end, Guid? roomId = null, bool includeDetails = false)
    {
        var query = await GetQueryableAsync();
        query = GetQueryableByProduct(productId, begin, end, roomId, query, includeDetails);
        return await query.CountAsync();
    }

    /// <summary>
    /// Room and product each need a matching item, but not the same item. A form with product P in
    /// one room and some other item in room R passes both filters.
    /// </summary>
    private static IQueryable<StoreForm> GetQueryableByProduct(Guid? productId, DateTime? begin, DateTime? end, Guid? roomId, IQueryable<StoreForm> query, bool includeDetails = false)
    {
        return query.IncludeDetails(includeDetails)
            .WhereIf(begin.HasValue, x => x.OperationTime >= begin!.Value)
            .WhereIf(end.HasValue, x => x.OperationTime <= end!.Value)
            .WhereIf(roomId.HasValue, x => x.Items.Any(i => i.RoomId == roomId!.Value))
            .WhereIf(productId.HasValue, x => x.Items.Any(i => i.ProductId == productId!.Value));
    }

    /// <summary>
    /// Checks store form items directly and returns true when any item references the room,
    /// whatever form it belongs to.
    /// </summary>
    public async Task<bool> HasRoomIdAsync(Guid roomId)
    {
        var dbContext = await GetDbContextAsync();
        return await dbContext.StoreFormItems.AnyAsync(x => x.RoomId == roomId);
    }
}
