/*
 * Declares the tables the spare-part module reaches through EF Core, one DbSet per entity, and
 * ties the context to the connection string named "SparePartManagement". Repositories such as
 * EfCoreBusinessLinkRepository are typed against this interface rather than the concrete
 * SparePartManagementDbContext. The module file registers that concrete context. It binds most of
 * these entities to custom repositories. A few sets, such as StoreCheckFormProduct, StoreFormItem
 * and ProductCodeItem, get no repository of their own there.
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
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.EntityFrameworkCore;

/// <summary>
/// ABP looks up the connection string under this name when it builds a context of this type.
/// Changing the name means updating the matching configuration key.
/// </summary>
[ConnectionStringName("SparePartManagement")]
public interface ISparePartManagementDbContext:IEfCoreDbContext
{
     DbSet<StoreCheckForm> StoreCheckForms { get; set; }
    DbSet<StoreCheckFormItem> StoreCheckFormItems { get; set; }
    /// <summary>
    /// The module registers no repository for this entity, so code reaches it through this set or
    /// through related entities.
    /// </summary>
    DbSet<StoreCheckFormProduct> StoreCheckFormProducts { get; set; }
    DbSet<StoreCheckJob> StoreCheckJobs { get; set; }
    DbSet<StoreCheckPlan> StoreCheckPlans { get; set; }
    DbSet<StoreForm> StoreForms { get; set; }
    DbSet<StoreFormItem> StoreFormItems { get; set; }
    /// <summary>
    /// The Snapshoot spelling is part of the type name and is referenced as it stands by the
    /// repository registration in the module.
    /// </summary>
    DbSet<StoreFormProductSnapshoot> StoreFormProductSnapshoots { get; set; }
    DbSet<Inventory> Inventories { get; set; }
    DbSet<ProductSku> ProductSkus { get; set; }
    DbSet<RequestFormItem> RequestFormItems { get; set; }
    DbSet<RequestForm> RequestForms { get; set; }
    DbSet<StoreRoomArea> StoreRoomAreas { get; set; }
    DbSet<StoreRoom> StoreRooms { get; set; }
    DbSet<Product> Products { get; set; }
    DbSet<Tag> Tags { get; set; }
    DbSet<ProductCategory> ProductCategories { get; set; }
    DbSet<ProductFactory> ProductFactories { get; set; }
    DbSet<Supplier> Suppliers { get; set; }
    DbSet<StoreBox> StoreBoxes { get; set; }
    /// <summary>
    /// ProductStock is queried through this set and through EfCoreProductStockRepository, which the
    /// module registers.
    /// </summary>
    DbSet<ProductStock> ProductStocks { get; set; }
    
    DbSet<ProductStockLock> ProductStockLocks { get; set; }
    
    DbSet<ProductCode> ProductCodes { get; set; }
    DbSet<ProductCodeItem> ProductCodeItems { get; set; }
    
    /// <summary>
    /// This set holds the rows that EfCoreBusinessLinkRepository filters by entity id and business
    /// id.
    /// </summary>
    DbSet<BusinessLink> BusinessLinks { get; set; }
    
    /// <summary>
    /// RoomStock is bound in the module to RoomStockRepository, which lacks the EfCore prefix that
    /// the other repositories carry.
    /// </summary>
    DbSet<RoomStock> RoomStocks { get; set; }
}
