using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.StoreForms;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.Products {
    public partial class EfCoreProductRepository
        : EfCoreRepository<ISparePartManagementDbContext, Product, Guid>, IProductRepository {
        /// <summary>
        /// 自定义查询,包含出入库数量
        /// </summary>
        public async Task<IQueryable<ProductWithForms>> GetListWithFormsAsync(DateTime? begin, DateTime? end,
            Guid? roomId, Guid? roomAreaId, string filterText, string name,
            string? specification, decimal? singleLimitMin, decimal? singleLimitMax, int? warrantyMin,
            int? warrantyMax, WarrantyTypes? warrantyType, bool? isMustReturned, bool? isSupportScanning,
            string productCode, Guid? supplierId, Guid? productCategoryId, Guid? productFactoryId, List<Guid> ids,
            string? sorting
        ) {
            var dbContext = await GetDbContextAsync();

            // Period filter: begin is inclusive and end is exclusive, and either bound may be
            // omitted.
            var storeDb = dbContext.StoreForms
                .WhereIf(begin.HasValue, x => x.OperationTime >= begin.Value)
                .WhereIf(end.HasValue, x => x.OperationTime < end.Value);

            // Inbound quantities per product. Adjust forms count as inbound only when the item
            // records a previous quantity and the new quantity is higher. For an adjustment, the
            // summed value is Num minus NumBefore.
            var storeInItemsDb = dbContext.StoreFormItems
                .WhereIf(roomId.HasValue, x => x.RoomId == roomId.Value)
                .WhereIf(roomAreaId.HasValue, x => x.ShelfId == roomAreaId.Value)
                .Join(storeDb, item => item.FormId, form => form.Id,
                    (item, form) => new { item, form })
                .Where(h => h.form.FormType == StoreFormType.PurchaseIn
                            || h.form.FormType == StoreFormType.TransferIn
                            || h.form.FormType == StoreFormType.ApprovedTransferIn
                            || h.form.FormType == StoreFormType.OtherIn
                            || h.form.FormType == StoreFormType.ReturnIn
                            || (h.form.FormType == StoreFormType.Adjust
                                && h.item.NumBefore.HasValue
                                && h.item.Num > h.item.NumBefore))
                .GroupBy(h => h.item.ProductId, h => new { Num = h.form.FormType == StoreFormType.Adjust ? h.item.Num - h.item.NumBefore!.Value : h.item.Num, h.item.ProductId })
                .Select(grp =>
                    new {
                        Num = grp.Sum(t => t.Num),
                        ProductId = grp.Key
                    });

            // Outbound quantities per product, using the same room and shelf filters. An Adjust
            // item counts as outbound, by NumBefore minus Num, only when Num is lower than a
            // non-null NumBefore, so an unchanged adjustment counts on neither side.
            var storeOutItemsDb = dbContext.StoreFormItems
                .WhereIf(roomId.HasValue, x => x.RoomId == roomId.Value)
                .WhereIf(roomAreaId.HasValue, x => x.ShelfId == roomAreaId.Value)
                .Join(storeDb, item => item.FormId, form => form.Id,
                    (item, form) => new { item, form })
                .Where(h => h.form.FormType == StoreFormType.SaleOut
                            || h.form.FormType == StoreFormType.ApplicationOut
                            || h.form.FormType == StoreFormType.TransferOut
                            || (h.form.FormType == StoreFormType.Adjust
                                && h.item.NumBefore.HasValue
                                && h.item.Num < h.item.NumBefore))
                .GroupBy(h => h.item.ProductId, h => new { Num = h.form.FormType == StoreFormType.Adjust ? h.item.NumBefore!.Value - h.item.Num : h.item.Num, h.item.ProductId })
                .Select(grp =>
                    new {
                        Num = grp.Sum(t => t.Num),
                        ProductId = grp.Key
                    });

            // Joins each product's inbound total to its outbound total; a missing outbound total
            // counts as 0. The join starts from inbound totals, so a product with only outbound
            // items produces no row here. Distinct (rows are one per product already) keeps these
            // columns computed inside the subquery, so the left join below still gives null counts.
            var storeData = storeInItemsDb.GroupJoin(storeOutItemsDb, d1 => d1.ProductId, d2 => d2.ProductId,
                    (d1, d3) => new { d1, d3 })
                .SelectMany(h => h.d3.DefaultIfEmpty(), (h, d2) => new ProductStoreData {
                    TotalCount = h.d1.Num + ((decimal?)d2.Num ?? 0),
                    InStoreCount = h.d1.Num,
                    OutStoreCount = (decimal?)d2.Num ?? 0,
                    ProductId = h.d1.ProductId
                }).Distinct();

            var wrapper = GetQueryForNavigationPropertiesAsync();
            // Applies the product filters only. Room and shelf filters affect the form totals
            // joined below.
            var queryable = ApplyFilter(await wrapper, filterText, name, specification, singleLimitMin, singleLimitMax,
                warrantyMin, warrantyMax, warrantyType, isMustReturned, isSupportScanning, productCode, supplierId,
                productCategoryId, productFactoryId, ids, false);

            // Count fields exist only after the join with form totals, so that sorting is applied
            // later; any other sorting is applied to the product query before the join.
            if (ProductWithForms.IsCountFieldSorting(sorting) == false) {
                queryable = queryable
                    .OrderBy(string.IsNullOrWhiteSpace(sorting) ? ProductConsts.GetDefaultSorting(true) : sorting);
            }

            // Left join so every filtered product is returned; products with no matching form
            // items get null counts rather than zero.
            var withStoreForm = queryable.GroupJoin(storeData, q => q.Product.Id, item => item.ProductId,
                    (q, items) => new { q, items })
                .SelectMany(h => h.items.DefaultIfEmpty(), (h, item) => new ProductWithForms(h.q) {
                    InStoreCount = item == null ? null : (decimal?)item.InStoreCount,
                    OutStoreCount = item == null ? null : (decimal?)item.OutStoreCount,
                    TotalCount = item == null ? null : (decimal?)item.TotalCount
                })
                .WhereIf(roomId.HasValue || roomAreaId.HasValue, x => x.InStoreCount.HasValue || x.OutStoreCount.HasValue);

            // Sorting by a count field runs on the joined rows, where InStoreCount, OutStoreCount
            // and TotalCount are available as members.
            if (ProductWithForms.IsCountFieldSorting(sorting)) {
                withStoreForm = withStoreForm.OrderBy(sorting);
            }

            // Returned unexecuted, so callers can page or count before the query runs.
            return withStoreForm;
        }
    }
}
