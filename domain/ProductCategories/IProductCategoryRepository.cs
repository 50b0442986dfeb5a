/*
 * Declares no members beyond the generic IRepository operations for categories.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SparePartManagement.ProductCategories;

public interface IProductCategoryRepository : IRepository<ProductCategory, Guid>
{
}
