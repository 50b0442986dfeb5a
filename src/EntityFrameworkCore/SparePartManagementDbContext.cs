/*
 * Defines the Entity Framework Core context for the spare part module. Each DbSet property exposes
 * one entity type as a set that can be queried and saved, covering store checks, store forms,
 * inventory records, products, stock, locks, codes, requests and rooms. The connection string is
 * looked up by the name in the attribute, options arrive through the constructor, and the table
 * mappings are built in OnModelCreating. Repositories such as the inventory one reach this context
 * through ISparePartManagementDbContext rather than the concrete class.
 */
using Jalrinix.SparePartManagement.BusinessLinking;
using Jalrinix.SparePartManagement.Inventories;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.ProductCoding;
using Jalrinix.SparePartManagement.ProductFactories;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.ProductStockLocking;
using Jalrinix.SparePartManagement.ProductStocks;
using Jalrinix.SparePartManagement.RequestFormItems;
using Jalrinix.SparePartManagement.RequestForms;
using Jalrinix.SparePartManagement.RoomStocks;
using Jalrinix.SparePartManagement.StoreBoxes;
using Jalrinix.SparePartManagement.StoreCheckForms;
using Jalrinix.SparePartManagement.StoreCheckJobs;
using Jalrinix.SparePartManagement.StoreChecks;
using Jalrinix.SparePartManagement.StoreForms;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Jalrinix.SparePartManagement.Suppliers;
using Jalrinix.SparePartManagement.Tags;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;


namespace Jalrinix.SparePartManagement.EntityFrameworkCore;

/// <summary>
/// ABP resolves the connection string registered under this name for the context, and uses the
/// default connection when no such name is configured.
/// </summary>
[ConnectionStringName("SparePartManagement")]
public class SparePartManagementDbContext : AbpDbContext<SparePartManagementDbContext> , ISparePartManagementDbContext
{
    public DbSet<StoreCheckForm> StoreCheckForms { get; set; }
#nullable disable
    /// <summary>
    /// From here on nullable reference analysis is off, so the remaining DbSet properties raise no
    /// warnings for being uninitialised; EF Core fills them in when the context is constructed.
    /// </summary>
    public DbSet<StoreCheckJob> StoreCheckJobs { get; set; }

    public DbSet<StoreCheckPlan> StoreCheckPlans { get; set; }

    public DbSet<StoreForm> StoreForms { get; set; }
    public DbSet<StoreFormItem> StoreFormItems { get; set; }
    public DbSet<StoreFormProductSnapshoot> StoreFormProductSnapshoots { get; set; }

    public DbSet<Inventory> Inventories { get; set; }

    public DbSet<ProductSku> ProductSkus { get; set; }

    public DbSet<RequestFormItem> RequestFormItems { get; set; }

    public DbSet<RequestForm> RequestForms { get; set; }

    public DbSet<StoreRoomArea> StoreRoomAreas { get; set; }

    public DbSet<StoreRoom> StoreRooms { get; set; }

    public DbSet<Product> Products { get; set; }

    public DbSet<Tag> Tags { get; set; }

    public DbSet<ProductCategory> ProductCategories { get; set; }

    public DbSet<ProductFactory> ProductFactories { get; set; }

    public DbSet<Supplier> Suppliers { get; set; }

    public DbSet<StoreBox> StoreBoxes { get; set; }

    public DbSet<ProductStockLock> ProductStockLocks { get; set; }

    public DbSet<ProductStock> ProductStocks { get; set; }

    public DbSet<ProductCode> ProductCodes { get; set; }
    public DbSet<ProductCodeItem> ProductCodeItems { get; set; }

    public DbSet<BusinessLink> BusinessLinks { get; set; }

    public DbSet<RoomStock> RoomStocks { get; set; }
    public DbSet<StoreCheckFormItem> StoreCheckFormItems { get; set; }
    public DbSet<StoreCheckFormProduct> StoreCheckFormProducts { get; set; }

    public SparePartManagementDbContext(DbContextOptions<SparePartManagementDbContext> options)
        : base(options)
    {

    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // The base call comes first so AbpDbContext applies its own model setup before the
        // module's mappings are added on top.
        base.OnModelCreating(builder);

        // Entity mappings for the sets above are delegated to this extension method, which works
        // on the same builder after the base setup.
        builder.ConfigureSparePartManagement();
    }
}
