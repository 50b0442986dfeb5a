/*
 * Repository queries for factory records, providing a filtered, sorted and paged list, a matching
 * count, and a read-only lookup by ID. The list and the count both pass through ApplyFilter, so a
 * page and its total reflect the same criteria. The list sorts by a text expression through
 * dynamic LINQ and uses the default from ProductFactoryConsts when no sorting is supplied.
 * FindNoTrackingAsync reads a single record without attaching it to the change tracker.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using System.Linq.Expressions;

namespace Jalrinix.SparePartManagement.ProductFactories;

/// <summary>
/// 厂家信息表 仓储实现
/// </summary>
public class EfCoreProductFactoryRepository
    : EfCoreRepository<ISparePartManagementDbContext, ProductFactory, Guid>,
        IProductFactoryRepository
{
    public EfCoreProductFactoryRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider) { }

    /// <summary>
    /// 获取列表
    /// </summary>
    /// <param name="filterText">筛选值</param>
    /// <param name="factoryName">厂家名称</param>
    /// <param name="factoryCode">厂家编码</param>
    /// <param name="address">地址</param>
    /// <param name="contacts">联系人</param>
    /// <param name="tel">电话</param>
    /// <param name="sorting">排序字段</param>
    public async Task<List<ProductFactory>> GetListAsync(
        string? filterText = null,
        string? factoryName = null,
        string? factoryCode= null,
        string? address = null,
        string? contacts = null,
        string? tel = null,
        string? sorting = null,
        int maxResultCount = int.MaxValue,
        int skipCount = 0,
        CancellationToken cancellationToken = default)
    {
        // Filters first, then sorts, then pages, so each page is cut from the already filtered and
        // ordered rows.
        var query = await GetQueryableAsync();
        query = ApplyFilter(query, filterText, factoryName, factoryCode, address, contacts, tel);
        // The sorting string is parsed by System.Linq.Dynamic.Core, so it must name entity
        // properties, optionally followed by asc or desc. A null, empty or blank value falls back
        // to the default sorting.
        query = query.OrderBy(string.IsNullOrWhiteSpace(sorting) ? ProductFactoryConsts.GetDefaultSorting(false) : sorting);
        // With the defaults, skip 0 and take int.MaxValue, every matching row is returned.
        return await query.PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
    }

    /// <summary>
    /// 获取条数
    /// </summary>
    /// <param name="filterText">筛选值</param>
    /// <param name="factoryName">厂家名称</param>
    /// <param name="factoryCode">厂家编码</param>
    /// <param name="address">地址</param>
    /// <param name="contacts">联系人</param>
    /// <param name="tel">电话</param>
    public async Task<long> GetCountAsync(
        string? filterText = null,
        string? factoryName = null,
        string? factoryCode = null,
        string? address = null,
        string? contacts = null,
        string? tel = null,
        CancellationToken cancellationToken = default)
    {
        // Applies the same filter arguments as GetListAsync but with no sorting or paging, so this
        // gives the total that a pager needs.
        IQueryable<ProductFactory> query = await GetDbSetAsync();
        query = ApplyFilter(query, filterText, factoryName, factoryCode, address, contacts, tel);
        return await query.LongCountAsync(GetCancellationToken(cancellationToken));
    }

    /// <summary>
    /// 应用筛选条件
    /// </summary>
    /// <param name="query">查询</param>
    /// <param name="filterText">筛选值</param>
    /// <param name="factoryName">厂家名称</param>
    /// <param name="factoryCode">厂家编码</param>
    /// <param name="address">地址</param>
    /// <param name="contacts">联系人</param>
    /// <param name="tel">电话</param>
    protected virtual IQueryable<ProductFactory> ApplyFilter(
        IQueryable<ProductFactory> query,
        string? filterText,
        string? factoryName = null,
        string? factoryCode = null,
        string? address = null,
        string? contacts = null,
        string? tel = null)
    {
        // Each condition is added only when its value is not blank, and all added conditions are
        // combined with AND. filterText on its own passes a row if any of the five fields contains
        // it. For example, filterText "A1" with tel "138" keeps a row whose name, code, address,
        // contact or phone contains "A1" and whose Tel contains "138".
        return query
            .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.FactoryName.Contains(filterText!) || e.FactoryCode.Contains(filterText!) || e.Address.Contains(filterText!) || e.Contacts.Contains(filterText!) || e.Tel.Contains(filterText!))
            .WhereIf(!string.IsNullOrWhiteSpace(factoryName), e=> e.FactoryName.Contains(factoryName!))
            .WhereIf(!string.IsNullOrWhiteSpace(factoryCode), e => e.FactoryCode.Contains(factoryCode!))
            .WhereIf(!string.IsNullOrWhiteSpace(address), e => e.Address.Contains(address!))
            .WhereIf(!string.IsNullOrWhiteSpace(contacts), e => e.Contacts.Contains(contacts!))
            .WhereIf(!string.IsNullOrWhiteSpace(tel), e => e.Tel.Contains(tel!));
    }

    /// <summary>
    /// 查询不追踪
    /// </summary>
    /// <param name="id">Id</param>
    public async Task<ProductFactory?> FindNoTrackingAsync(Guid id, CancellationToken cancellationToken = default)
    {
        // AsNoTracking returns an entity that the context does not track, so changes made to it
        // are not saved unless it is attached or updated explicitly. The result is null when the
        // ID is not found.
        return await (await GetQueryableAsync())
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == id, GetCancellationToken(cancellationToken));
    }
}
