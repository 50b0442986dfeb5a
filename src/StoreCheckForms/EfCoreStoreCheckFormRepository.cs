/*
 * Entity Framework Core repository for StoreCheckForm records and the per-form product rows in the
 * context's StoreCheckFormProducts set. List and count share ApplyFilter, so a page and its total
 * use the same criteria. The list then optionally loads details, sorts with a dynamic string and
 * pages. Other methods find a form by batch, count or page a form's products, and fetch a job's
 * forms untracked.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.Abp.Trees.EntityFrameworkCore;
using Jalrinix.SparePartManagement;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.StoreRooms;
using Jalrinix.SparePartManagement.StoreCheckJobs;
using Jalrinix.SparePartManagement.StoreChecks;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.ProductSkus;
using Microsoft.EntityFrameworkCore;
using System.Linq.Dynamic.Core;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreCheckForms;

public class EfCoreStoreCheckFormRepository : EfCoreRepository<ISparePartManagementDbContext, StoreCheckForm, Guid>, IStoreCheckFormRepository
{
    public EfCoreStoreCheckFormRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }

    public override async Task<IQueryable<StoreCheckForm>> WithDetailsAsync()
    {
        return (await GetQueryableAsync()).IncludeDetails();
    }

    #region 添加实现 

    /// <summary>
    /// 获取分页列表
    /// </summary>
    public async Task<List<StoreCheckForm>> GetListAsync(string filterText = null, Guid? roomId = null, Guid? planId = null, Guid? jobId = null, Guid? userId = null, string userName = null, StoreCheckFormStatus? status = null, List<Guid> ids = null, string sorting = null, int maxResultCount = 2147483647, int skipCount = 0, bool includeDetails = false, CancellationToken cancellationToken = default)
    {
        var query = await GetQueryableAsync();
        
        // OrderBy runs before PageBy so that Skip and Take act on a fixed order. A blank sorting
        // string falls back to StoreCheckFormConsts.GetDefaultSorting(false). With the defaults,
        // skipCount 0 and maxResultCount int.MaxValue, the whole filtered set is returned.
        return await ApplyFilter(query, filterText, roomId, planId, jobId, userId, userName, status, ids)
            .IncludeDetails(includeDetails)
            .OrderBy(string.IsNullOrWhiteSpace(sorting) ? StoreCheckFormConsts.GetDefaultSorting(false) : sorting)
            .PageBy(skipCount, maxResultCount)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// 获取总数量
    /// </summary>
    public async Task<long> GetCountAsync(string filterText = null, Guid? roomId = null, Guid? planId = null, Guid? jobId = null, Guid? userId = null, string userName = null, StoreCheckFormStatus? status = null, List<Guid> ids = null, CancellationToken cancellationToken = default)
    {
        // Counts straight from the DbSet with no includes or sorting, because neither changes how
        // many rows match.
        var query = await GetDbSetAsync();
        return await ApplyFilter(query, filterText, roomId, planId, jobId, userId, userName, status, ids)
            .LongCountAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// 根据条件筛选
    /// </summary>
    protected virtual IQueryable<StoreCheckForm> ApplyFilter(
        IQueryable<StoreCheckForm> query,
        string filterText,
        Guid? roomId = null, Guid? planId = null, Guid? jobId = null, Guid? userId = null, string userName = null, StoreCheckFormStatus? status = null, List<Guid> ids = null)
    {
        // Each WhereIf applies its condition only when its argument is given, so null arguments do
        // not narrow the result, and the given ones combine with AND. filterText and userName both
        // match a substring of UserName. An empty ids list, unlike null, still filters and yields
        // no rows.
        return query
            .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.UserName.Contains(filterText))
            .WhereIf(roomId.HasValue, e => e.RoomId == roomId)
            .WhereIf(planId.HasValue, e => e.PlanId == planId)
            .WhereIf(jobId.HasValue, e => e.JobId == jobId)
            .WhereIf(userId.HasValue, e => e.UserId == userId)
            .WhereIf(!string.IsNullOrWhiteSpace(userName), e => e.UserName.Contains(userName))
            .WhereIf(status.HasValue, x => x.Status == status.Value)
            .WhereIf(ids != null, x => ids.Contains(x.Id))
            ;
    }

    /// <summary>
    /// Returns the first form whose Batch equals batch, with details by default, or null when none
    /// matches. With no ordering, which of several matches comes back is not fixed.
    /// </summary>
    public async Task<StoreCheckForm> FindByBatch(string batch, bool includeDetails = true, CancellationToken cancellationToken = default)
    {
        return await (await GetQueryableAsync())
            .Where(x => x.Batch == batch)
            .IncludeDetails(includeDetails)
            .FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
    }

    public async Task<int> GetProductCountAsync(Guid formId, CancellationToken cancellationToken = default)
    {
        // Counts the form's product rows in the database without loading them; an unknown formId
        // gives 0.
        var query = (await GetDbContextAsync()).StoreCheckFormProducts
            .Where(x => x.FormId == formId)
            ;
        return await query.CountAsync(GetCancellationToken(cancellationToken));
    }

    public async Task<List<StoreCheckFormProduct>> GetProductsAsync(Guid formId, string sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue,
            CancellationToken cancellationToken = default)
    {
        var query = (await GetDbContextAsync()).StoreCheckFormProducts
            .Where(x => x.FormId == formId)
            .Include(x=>x.Product)
            ;
        // Sorts by Sort unless a Dynamic LINQ string is passed, and paging follows sorting. For
        // example, skipCount 20 with maxResultCount 10 returns rows 21 to 30.
        return await query
            .OrderBy(sorting??"Sort")
            .PageBy(skipCount, maxResultCount)
            .ToListAsync(GetCancellationToken(cancellationToken));
    }

    public async Task<List<StoreCheckForm>> GetListByJobIdAsync(Guid jobId, CancellationToken cancellationToken = default)
    {
        // Loads every form of the job without details and untracked, so the context does not watch
        // the returned objects for changes.
        return await (await GetQueryableAsync()).Where(x => x.JobId == jobId).AsNoTracking().ToListAsync(GetCancellationToken(cancellationToken));
    }

    #endregion
}
