/*
 * Loads one product by id with its supplier, category, factory and stock record in a single query.
 * Inserting a product that has a parent also raises the parent's child count before the new
 * product is added. Both writes go through the base repository. The parent's update passes no
 * autoSave flag, so the parent change and the new product can be persisted by the same save.
 */
using System;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.Products
{
    public partial class EfCoreProductRepository
        : EfCoreRepository<ISparePartManagementDbContext, Product, Guid>,
            IProductRepository
    {
        /// <summary>
        /// Each related record is a subquery matched on the product's foreign key, or, for stock,
        /// on the stock row's ProductId. A missing related record leaves its property null, and an
        /// unknown product id returns null for the whole result.
        /// </summary>
        public virtual async Task<ProductWithNavigationProperties> GetWithNavigationPropertiesAsync(
            Guid id,
            CancellationToken cancellationToken = default
        )
        {
            var dbContext = await GetDbContextAsync();
            var dbSet = await GetDbSetAsync();

            return await (
                from product in dbSet
                where product.Id == id
                select new ProductWithNavigationProperties
                {
                    Product = product,
                    Supplier = dbContext.Suppliers.Where(c => c.Id == product.SupplierId).FirstOrDefault(),
                    ProductCategory = dbContext.ProductCategories.Where(c => c.Id == product.ProductCategoryId).FirstOrDefault(),
                    ProductFactory = dbContext.ProductFactories.Where(c => c.Id == product.ProductFactoryId).FirstOrDefault(),
                    Stock = dbContext.ProductStocks.Where(c => c.ProductId == product.Id).FirstOrDefault()
                }
            ).FirstOrDefaultAsync(GetCancellationToken(cancellationToken));
        }

        public override async Task<Product> UpdateAsync(
            Product entity,
            bool autoSave = false,
            CancellationToken cancellationToken = default
        )
        {
            return await base.UpdateAsync(entity, autoSave, cancellationToken);
        }

        public override async Task<Product> InsertAsync(
            Product entity,
            bool autoSave = false,
            CancellationToken cancellationToken = default
        )
        {
            // Only child products touch a parent, so a root insert skips the lookup and update
            // entirely.
            if (entity.ParentId != null)
            {
                var parent = await GetAsync(entity.ParentId.Value);
                if (parent != null)
                {
                    parent.IncreaseChildCount();
                    // The parent update uses the default autoSave of false, so the raised count is
                    // stored whenever the context is next saved.
                    await base.UpdateAsync(parent);
                }
            }
            return await base.InsertAsync(entity, autoSave, cancellationToken);
        }
    }
}
