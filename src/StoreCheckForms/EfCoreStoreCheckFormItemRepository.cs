/*
 * Reads store check form items through EF Core and filters them by form, product category, parent,
 * abnormal count and check date. GetCountAsync and GetListAsync pass the same filter arguments to
 * ApplyQuery, so a count and a page built from the same arguments cover the same rows. Only the
 * list and GetChildrenAsync start from WithDetailsAsync, which eager-loads product, SKU, room and
 * room area. Date bounds filter either each item's own check time or, when formIsCompleted is set,
 * the end time of completed forms.
 */
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using System.Threading;
using Jalrinix.SparePartManagement.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.StoreCheckForms
{
    public class EfCoreStoreCheckFormItemRepository : EfCoreRepository<ISparePartManagementDbContext, StoreCheckFormItem, Guid>, IStoreCheckFormItemRepository
    {
        public EfCoreStoreCheckFormItemRepository(
            IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }

        /// <summary>
        /// Counting starts from the plain queryable instead, since a count needs no related rows.
        /// </summary>
        public override async Task<IQueryable<StoreCheckFormItem>> WithDetailsAsync()
        {
            return (await GetQueryableAsync())
                .Include(x => x.Product)
                .Include(x=>x.ProductSku)
                .Include(x=>x.Room)
                .Include(x=>x.RoomArea);
        }
        public async Task<int> GetCountAsync(Guid? formId = null, Guid? productCategoryId = null, DateTime? checkBegin = null, DateTime? checkEnd = null, bool excludeChildren = false, bool formIsCompleted = false, bool onlyAbnormal = false, CancellationToken cancellationToken = default)
        {
            var queryable = await GetQueryableAsync();
            queryable = await ApplyQuery(queryable, formId, productCategoryId, checkBegin, checkEnd, excludeChildren, formIsCompleted, onlyAbnormal);

            return await queryable.CountAsync(GetCancellationToken(cancellationToken));
        }

        private async Task<IQueryable<StoreCheckFormItem>> ApplyQuery(IQueryable<StoreCheckFormItem> queryable, Guid? formId, Guid? productCategoryId, DateTime? checkBegin, DateTime? checkEnd, bool excludeChildren, bool formIsCompleted, bool onlyAbnormal = false)
        {
            // Each WhereIf adds its predicate only when its condition is true, so null ids and
            // false flags leave the query unchanged.
            queryable = queryable
                .WhereIf(formId.HasValue, x => x.FormId == formId)
                .WhereIf(productCategoryId.HasValue, x => x.Product.ProductCategoryId == productCategoryId)
                .WhereIf(excludeChildren, x => x.ParentId == null)
                .WhereIf(onlyAbnormal, x => x.BeforeNum != x.NewNum);
            // formIsCompleted with no date bound falls to the else branch, which then adds
            // nothing, so items of forms that are not completed are still returned.
            if (formIsCompleted && (checkBegin.HasValue || checkEnd.HasValue))
            {
                var dbContext= await GetDbContextAsync();
                // The range is half-open on the form's CheckEnd, and forms with no CheckEnd are
                // dropped whenever a bound is given; with begin on the 1st and end on the 2nd, a
                // form ending on the 2nd at midnight is excluded.
                var checkFormsQuery=dbContext.StoreCheckForms.Where(x=>x.Status==StoreCheckFormStatus.Completed)
                    .WhereIf(checkBegin.HasValue, x => x.CheckEnd.HasValue && x.CheckEnd.Value >=  checkBegin)
                    .WhereIf(checkEnd.HasValue, x => x.CheckEnd.HasValue && x.CheckEnd.Value < checkEnd);
                // The form query stays an IQueryable, so it is composed into the item query as a
                // subquery rather than loaded first.
                queryable = queryable.Where(x => checkFormsQuery.Select(f => f.Id).Contains(x.FormId));
            }
            else
            {
                // Same half-open range, applied to the item's own CheckTime.
                queryable = queryable.WhereIf(checkBegin.HasValue, x => x.CheckTime >= checkBegin)
                    .WhereIf(checkEnd.HasValue, x => x.CheckTime < checkEnd);
            }

            return queryable;
        }
      
        public async Task<List<StoreCheckFormItem>> GetListAsync(Guid? formId=null,Guid? productCategoryId = null, DateTime? checkBegin = null, DateTime? checkEnd = null,
            bool excludeChildren = false, bool formIsCompleted = false, bool onlyAbnormal = false, int skipCount = 0, int maxResultCount = int.MaxValue, string? sorting = null, CancellationToken cancellationToken = default)
        {
            var queryable = await WithDetailsAsync();
            queryable = await ApplyQuery(queryable, formId, productCategoryId, checkBegin, checkEnd, excludeChildren, formIsCompleted, onlyAbnormal);
            // The sorting text is parsed by Dynamic LINQ and defaults to CheckTime ascending;
            // paging runs after ordering, and the default maxResultCount returns every match.
            return await queryable.OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(StoreCheckFormItem.CheckTime) : sorting).PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken: GetCancellationToken(cancellationToken));
        }

        public async Task<List<StoreCheckFormItem>> GetChildrenAsync(Guid parentId, CancellationToken cancellationToken = default)
        {
            return await (await WithDetailsAsync()).Where(x => x.ParentId.HasValue && x.ParentId.Value == parentId).ToListAsync(GetCancellationToken(cancellationToken));
        }
    }

    
}
