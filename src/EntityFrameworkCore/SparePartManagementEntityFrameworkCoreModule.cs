/*
 * Registers the spare-part EF Core context with ABP's dependency injection. It binds listed
 * entities to their custom EF Core repositories and configures two entities as trees. Because
 * AddRepository binds each entity to its custom class, anything asking for that entity's
 * repository receives the custom one. That gives callers queries such as the string-pair lookups
 * of EfCoreBusinessLinkRepository. The DependsOn list makes ABP configure the tree, domain, base
 * EF Core and Flowable EF Core modules before this one runs.
 */
using Jalrinix.Abp.Trees.EntityFrameworkCore;
using Jalrinix.AbpFlowable.EntityFrameworkCore;
using Jalrinix.SparePartManagement.BusinessLinking;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.Suppliers;
using Jalrinix.SparePartManagement.ProductFactories;
using Jalrinix.SparePartManagement.Tags;
using Jalrinix.SparePartManagement.StoreRooms;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.RequestForms;
using Jalrinix.SparePartManagement.RequestFormItems;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.Inventories;
using Jalrinix.SparePartManagement.StoreForms;
using Jalrinix.SparePartManagement.StoreChecks;
using Jalrinix.SparePartManagement.StoreCheckJobs;
using Jalrinix.SparePartManagement.StoreCheckForms;
using Jalrinix.SparePartManagement.StoreBoxes;
using Jalrinix.SparePartManagement.ProductStockLocking;
using Jalrinix.SparePartManagement.ProductCoding;
using Jalrinix.SparePartManagement.ProductStocks;
using Jalrinix.SparePartManagement.RoomStocks;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore.DependencyInjection;
using Volo.Abp.Modularity;

namespace Jalrinix.SparePartManagement.EntityFrameworkCore;

/// <summary>
/// ABP initializes every listed module before this one. The tree options used below come from the
/// tree EF Core module, so removing it from this list would leave them without their services.
/// </summary>
[DependsOn(
    typeof(AbpTreesEntityFrameworkCoreModule),
    typeof(SparePartManagementDomainModule),
    typeof(AbpEntityFrameworkCoreModule),
    typeof(AbpFlowableEntityFrameworkCoreModule))]
public class SparePartManagementEntityFrameworkCoreModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // All options in this lambda apply to SparePartManagementDbContext only. Repositories
        // registered here resolve their context through the ISparePartManagementDbContext
        // interface it implements.
        context.Services.AddAbpDbContext<SparePartManagementDbContext>(options =>
        {
            options.AddDefaultTreeRepositories();
            
            // Each AddRepository line makes the named class the repository for that entity in
            // place of ABP's generic one. An entity left out of this list gets no custom
            // repository.
            options.AddRepository<Supplier, EfCoreSupplierRepository>();
            options.AddRepository<ProductFactory, EfCoreProductFactoryRepository>();
            options.AddRepository<ProductCategory, EfCoreProductCategoryRepository>();
            options.AddRepository<Tag, EfCoreTagRepository>();
            options.AddRepository<Product, EfCoreProductRepository>();
            options.AddRepository<StoreRoom, EfCoreStoreRoomRepository>();
            options.AddRepository<StoreRoomArea, EfCoreStoreRoomAreaRepository>();
            // StoreRoomArea and ProductCategory are configured as tree entities in separate
            // blocks, so changing the settings of one leaves the other as it is.
            options.TreeEntity<StoreRoomArea>(opt =>
            {
                opt.CodeLength = 3;
            });

            options.TreeEntity<ProductCategory>(opt =>
            {
                opt.CodeLength = 3;
            });
            
            options.AddRepository<RequestForm, EfCoreRequestFormRepository>();
            options.AddRepository<RequestFormItem, EfCoreRequestFormItemRepository>();
            options.AddRepository<ProductSku, EfCoreProductSkuRepository>();
            options.AddRepository<Inventory, EfCoreInventoryRepository>();
            options.AddRepository<StoreForm, EfCoreStoreFormRepository>();
            
            options.AddRepository<StoreCheckPlan, EfCoreStoreCheckPlanRepository>();
            options.AddRepository<StoreCheckJob, EfCoreStoreCheckJobRepository>();
            options.AddRepository<StoreCheckForm, EfCoreStoreCheckFormRepository>();
            options.AddRepository<StoreCheckFormItem, EfCoreStoreCheckFormItemRepository>();
            options.AddRepository<StoreBox, EfCoreStoreBoxRepository>();
            options.AddRepository<ProductStockLock, EfCoreProductStockLockRepository>();
            // This is the registration that the ProductStocks comment on the context interface
            // refers to.
            options.AddRepository<ProductStock, EfCoreProductStockRepository>();
            // ProductCodeItem has its own set on the context but no registration here.
            options.AddRepository<ProductCode, EfCoreProductCodeRepository>();
            // The class name is spelled Respository and must be referenced exactly so.
            // Registration goes by type, so the spelling has no effect at run time.
            options.AddRepository<StoreFormProductSnapshoot, EfCoreStoreFormProductSnapshootRespository>();
            // This makes EfCoreBusinessLinkRepository, with its exact-pair FindAsync and
            // optional-filter count and paging, the repository served for BusinessLink.
            options.AddRepository<BusinessLink, EfCoreBusinessLinkRepository>();
            // Binding works by type alone, so RoomStockRepository is registered like the others
            // despite its different naming.
            options.AddRepository<RoomStock, RoomStockRepository>();
        });
    }
}
