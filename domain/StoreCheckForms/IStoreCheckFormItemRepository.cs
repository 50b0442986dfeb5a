/*
 * Declares queries over counted lots: a count and a paged list that share one filter set, and a
 * list fetched by a parent id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.StoreCheckForms;

public interface IStoreCheckFormItemRepository : IRepository<StoreCheckFormItem, Guid>
{
    Task<int> GetCountAsync(Guid? formId = null, Guid? productCategoryId = null, DateTime? checkBegin = null, DateTime? checkEnd = null, bool excludeChildren = false, bool formIsCompleted = false, bool onlyAbnormal = false, CancellationToken cancellationToken = default);

    /// <summary>
    /// Repeats GetCountAsync's filters in the same order, so a page and its total come from one set
    /// of arguments; skip 0 with int.MaxValue asks for all rows.
    /// </summary>
    Task<List<StoreCheckFormItem>> GetListAsync(Guid? formId = null, Guid? productCategoryId = null, DateTime? checkBegin = null, DateTime? checkEnd = null, bool excludeChildren = false, bool formIsCompleted = false, bool onlyAbnormal = false, int skipCount = 0, int maxResultCount = int.MaxValue, string? sorting = null, CancellationToken cancellationToken = default);

    Task<List<StoreCheckFormItem>> GetChildrenAsync(Guid parentId, CancellationToken cancellationToken = default);
}
