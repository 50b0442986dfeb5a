using Jalrinix.Abp.Trees;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.ProductCategories
{
    /// <summary>
    /// Tree repository for product categories; inserting gives each category its Level and path
    /// Code.
    /// </summary>
    public class EfCoreProductCategoryRepository : EfCoreTreeRepository<ISparePartManagementDbContext, ProductCategory>, IProductCategoryRepository
    {
        public EfCoreProductCategoryRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }
    }
}
