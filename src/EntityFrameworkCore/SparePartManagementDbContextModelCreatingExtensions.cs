/*
 * Builds the Entity Framework Core model for the spare-part management tables. One extension
 * method on ModelBuilder takes each entity in turn and maps it to a prefixed table in the module
 * schema. It first applies ABP's convention mapping, then sets column names, lengths, decimal
 * precision, keys, indexes and relationships. All blocks write into the one builder the caller
 * passes in, so a relationship declared in one entity's block also shapes the table of the other
 * entity. Every price, quantity and dimension column reads its type from one shared static field.
 */
using Jalrinix.SparePartManagement.ProductFactories;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.Tags;
using Jalrinix.SparePartManagement.Suppliers;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.StoreRooms;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.RequestForms;
using Jalrinix.SparePartManagement.RequestFormItems;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.Inventories;
using Jalrinix.SparePartManagement.StoreForms;
using Jalrinix.SparePartManagement.StoreChecks;
using Jalrinix.SparePartManagement.StoreCheckForms;
using Jalrinix.SparePartManagement.StoreBoxes;
using Jalrinix.SparePartManagement.ProductStockLocking;
using Jalrinix.SparePartManagement.ProductStocks;
using Jalrinix.SparePartManagement.ProductCoding;
using Jalrinix.SparePartManagement.BusinessLinking;
using Jalrinix.SparePartManagement.StoreCheckJobs;
using Jalrinix.SparePartManagement.RoomStocks;

using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Jalrinix.SparePartManagement.EntityFrameworkCore;

/// <summary>
/// Holds the module's model configuration as an extension on ModelBuilder, so a DbContext can add
/// every table of this module with one call. The class keeps no state other than the decimal type
/// field below.
/// </summary>
public static class SparePartManagementDbContextModelCreatingExtensions
{
        /// <summary>
        /// Column type used by every price, quantity, stock and dimension mapping below. It allows
        /// 18 digits in total with 6 after the point, so the largest value is 999999999999.999999,
        /// and a figure such as 0.0000005 cannot be stored exactly. The field is read while the
        /// model is built, so a new value only affects models built afterwards. Changing it alters
        /// the type of every decimal column listed here and needs a schema migration to match.
        /// </summary>
        public static string DefaultDecimalTypeString = "decimal(18,6)";
        /// <summary>
        /// Registers all mappings on the given builder. The Entity blocks do not depend on each
        /// other's order. Some relationships are declared from the parent's side, such as
        /// Product.QrCodes or StoreCheckForm.Users, and they define foreign keys on the child's
        /// table, so look in both blocks before changing one.
        /// </summary>
        public static void ConfigureSparePartManagement(this ModelBuilder builder)
        {
            // Throws at once when builder is null, before any Entity call touches it.
            Check.NotNull(builder, nameof(builder));
            builder.Entity<ProductFactory>(b =>
            {
                // Every table name is the module prefix plus a plural entity name, placed in the
                // module schema. Editing either value in SparePartManagementDbProperties renames
                // all tables together.
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "ProductFactories", SparePartManagementDbProperties.DbSchema);
                // ConfigureByConvention applies ABP's standard mappings for the base interfaces
                // the entity implements, such as keys, auditing and soft-delete columns. The
                // explicit Property calls after it then set names, lengths and requiredness for
                // the module's own columns.
                b.ConfigureByConvention();
                // Naming a column with nameof ties it to the property name, so renaming the
                // property also renames the column and needs a migration. In this block only
                // FactoryName is NOT NULL; the other text columns accept null but are capped at
                // the lengths shown.
                b.Property(x => x.TenantId).HasColumnName(nameof(ProductFactory.TenantId));
                b.Property(x => x.FactoryName).HasColumnName(nameof(ProductFactory.FactoryName)).IsRequired().HasMaxLength(1024);
                b.Property(x => x.FactoryCode).HasColumnName(nameof(ProductFactory.FactoryCode)).HasMaxLength(512);
                b.Property(x => x.Address).HasColumnName(nameof(ProductFactory.Address)).HasMaxLength(2048);
                b.Property(x => x.Contacts).HasColumnName(nameof(ProductFactory.Contacts)).HasMaxLength(1024);
                b.Property(x => x.Tel).HasColumnName(nameof(ProductFactory.Tel)).HasMaxLength(255);
            });
            builder.Entity<ProductCategory>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "ProductCategories", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(ProductCategory.TenantId));
                // Name is NOT NULL and capped at 1024 characters, while Description is optional.
                // Products and RoomAreaProductCategory rows further down hold foreign keys to this
                // table.
                b.Property(x => x.Name).HasColumnName(nameof(ProductCategory.Name)).IsRequired().HasMaxLength(1024);
                b.Property(x => x.Description).HasColumnName(nameof(ProductCategory.Description)).HasMaxLength(2048);
                b.Property(x => x.IsMustReturned).HasColumnName(nameof(ProductCategory.IsMustReturned));
            });
            builder.Entity<Tag>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "Tags", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(Tag.TenantId));
                // Name is limited to 450 characters and UsageCount is NOT NULL, so every Tag row
                // must carry a count.
                b.Property(x => x.Name).HasColumnName(nameof(Tag.Name)).IsRequired().HasMaxLength(450);
                b.Property(x => x.UsageCount).HasColumnName(nameof(Tag.UsageCount)).IsRequired();
            });
            builder.Entity<Supplier>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "Suppliers", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(Supplier.TenantId));
                // SupplierName is the only NOT NULL column here. Contacts and Tel get no length,
                // so they take the provider's default string column type instead of a bounded one.
                b.Property(x => x.SupplierName).HasColumnName(nameof(Supplier.SupplierName)).IsRequired().HasMaxLength(200);
                b.Property(x => x.SupplierCode).HasColumnName(nameof(Supplier.SupplierCode)).HasMaxLength(200);
                b.Property(x => x.SupplierAddress).HasColumnName(nameof(Supplier.SupplierAddress)).HasMaxLength(1000);
                b.Property(x => x.Contacts).HasColumnName(nameof(Supplier.Contacts));
                b.Property(x => x.Tel).HasColumnName(nameof(Supplier.Tel));
            });
            builder.Entity<Product>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "Products", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(Product.TenantId));
                b.Property(x => x.Name).HasColumnName(nameof(Product.Name)).IsRequired().HasMaxLength(512);
                b.Property(x => x.Specification).HasColumnName(nameof(Product.Specification)).HasMaxLength(512);
                b.Property(x => x.Remark).HasColumnName(nameof(Product.Remark)).HasMaxLength(2048);
                // Price, the stock thresholds, SingleLimit, CurrentStock and MinStockOfUnit all
                // use the shared decimal(18,6) type, so a quantity such as 2.5 units is stored
                // exactly.
                b.Property(x => x.Price).HasColumnName(nameof(Product.Price)).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.MinStock).HasColumnName(nameof(Product.MinStock)).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.MaxStock).HasColumnName(nameof(Product.MaxStock)).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.QrCode).HasColumnName(nameof(Product.QrCode)).HasMaxLength(1024);
                b.Property(x => x.SingleLimit).HasColumnName(nameof(Product.SingleLimit)).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.Unit).HasColumnName(nameof(Product.Unit)).HasMaxLength(255);
                b.Property(x => x.Warranty).HasColumnName(nameof(Product.Warranty));
                b.Property(x => x.WarrantyType).HasColumnName(nameof(Product.WarrantyType));
                b.Property(x => x.IsMustReturned).HasColumnName(nameof(Product.IsMustReturned));
                b.Property(x => x.IsSupportScanning).HasColumnName(nameof(Product.IsSupportScanning));
                b.Property(x => x.ProductCode).HasColumnName(nameof(Product.ProductCode)).HasMaxLength(128);
                b.Property(x => x.Images).HasColumnName(nameof(Product.Images));
                // These two columns only get a type; their names come from EF Core's default,
                // which is the property name.
                b.Property(x => x.CurrentStock).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.MinStockOfUnit).HasColumnType(DefaultDecimalTypeString);
                // Supplier, category and factory are foreign keys with no navigation property on
                // Product. With NoAction the database constraint does not cascade, so the database
                // refuses to delete a supplier, category or factory while a stored product row
                // still points to it.
                b.HasOne<Supplier>().WithMany().HasForeignKey(x => x.SupplierId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<ProductCategory>().WithMany().HasForeignKey(x => x.ProductCategoryId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<ProductFactory>().WithMany().HasForeignKey(x => x.ProductFactoryId).OnDelete(DeleteBehavior.NoAction);
                // The QrCodes collection is mapped from this side: each ProductQrCode row holds
                // ProductId. Because of NoAction, a product's QR code rows must be removed before
                // the database accepts deleting that product.
                b.HasMany(x => x.QrCodes).WithOne().HasForeignKey(x => x.ProductId).OnDelete(DeleteBehavior.NoAction);
            });
            builder.Entity<ProductQrCode>(b =>
            {
                // Only the table and convention mapping live here; the foreign key to Product is
                // set in the Product block above.
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "ProductQrCodes", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
            });
            builder.Entity<StoreRoom>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreRooms", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(StoreRoom.TenantId));
                b.Property(x => x.Name).HasColumnName(nameof(StoreRoom.Name)).IsRequired().HasMaxLength(1024);
                // Name and Code are both NOT NULL, and Code is capped at 128 characters. Nothing
                // in this mapping indexes Code or makes it unique, so two rooms may share a code
                // at database level.
                b.Property(x => x.Code).HasColumnName(nameof(StoreRoom.Code)).IsRequired().HasMaxLength(128);
                b.Property(x => x.Position).HasColumnName(nameof(StoreRoom.Position)).HasMaxLength(1024);
                b.Property(x => x.MaxLimit).HasColumnName(nameof(StoreRoom.MaxLimit));
                b.Property(x => x.IsEnabled).HasColumnName(nameof(StoreRoom.IsEnabled)).IsRequired();
                b.Property(x => x.OrganizationUnitId).HasColumnName(nameof(StoreRoom.OrganizationUnitId));
                b.Property(x => x.Description).HasColumnName(nameof(StoreRoom.Description)).HasMaxLength(2048);
                // Administrators cascade, so deleting a StoreRoom row also deletes its
                // StoreRoomAdministrator rows in the database. The many NoAction relationships
                // pointing at StoreRoom elsewhere in this file behave differently.
                b.HasMany(x => x.Administrators).WithOne().HasForeignKey(x => x.RoomId).OnDelete(DeleteBehavior.Cascade);
            });
            builder.Entity<StoreRoomAdministrator>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreRoomAdministrators", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.RoomId).HasColumnName(nameof(StoreRoomAdministrator.RoomId));
                b.Property(x => x.UserId).HasColumnName(nameof(StoreRoomAdministrator.UserId)).IsRequired();
                b.Property(x => x.AdminName).HasColumnName(nameof(StoreRoomAdministrator.AdminName));
                b.Property(x => x.IsDefaultAdmin).HasColumnName(nameof(StoreRoomAdministrator.IsDefaultAdmin)).IsRequired();
                // With the composite key (RoomId, UserId), a user appears at most once per room,
                // so adding the same user to a room twice fails on save. IsDefaultAdmin is stored
                // per row, and this mapping sets no limit on how many rows of one room have it
                // set.
                b.HasKey(x => new { x.RoomId, x.UserId });
            });
            builder.Entity<StoreRoomArea>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreRoomAreas", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.RoomId).HasColumnName(nameof(StoreRoomArea.RoomId)).IsRequired();
                b.Property(x => x.AreaName).HasColumnName(nameof(StoreRoomArea.AreaName)).IsRequired().HasMaxLength(200);
                b.Property(x => x.Spell).HasColumnName(nameof(StoreRoomArea.Spell)).HasMaxLength(64);
                // ProductCategories links an area to categories through RoomAreaProductCategory
                // rows keyed by RoomAreaId. No delete behaviour is set, so EF Core's default
                // applies: cascade when the key is non-nullable, otherwise the key is nulled on
                // tracked rows.
                b.HasMany(x => x.ProductCategories).WithOne().HasForeignKey(x => x.RoomAreaId);
                // Room uses NoAction, so the database refuses to delete a StoreRoom while areas
                // still reference it, even though its administrator rows would cascade.
                b.HasOne<StoreRoom>(x => x.Room).WithMany().HasForeignKey(x => x.RoomId).OnDelete(DeleteBehavior.NoAction);
            });
            builder.Entity<RoomAreaProductCategory>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "RoomAreaProductCategories", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.HasOne<ProductCategory>(x=>x.ProductCategory).WithMany().HasForeignKey(x=>x.ProductCategoryId);
                // The composite key (ProductCategoryId, RoomAreaId) makes this a join table, so a
                // category can be assigned to a given area only once. Because ProductCategoryId
                // comes first in the key, lookups by category can use the key index.
                b.HasKey(x => new { x.ProductCategoryId, x.RoomAreaId });
            });
            builder.Entity<RequestForm>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "RequestForms", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(RequestForm.TenantId));
                // Title, State and FormType are the NOT NULL columns; the remaining text columns
                // of a request form are optional and have no length limit.
                b.Property(x => x.Title).HasColumnName(nameof(RequestForm.Title)).IsRequired();
                b.Property(x => x.RequestUserId).HasColumnName(nameof(RequestForm.RequestUserId));
                b.Property(x => x.RequestDate).HasColumnName(nameof(RequestForm.RequestDate));
                b.Property(x => x.RequestUserName).HasColumnName(nameof(RequestForm.RequestUserName));
                b.Property(x => x.State).HasColumnName(nameof(RequestForm.State)).IsRequired();
                b.Property(x => x.FormType).HasColumnName(nameof(RequestForm.FormType)).IsRequired();
                b.Property(x => x.Code).HasColumnName(nameof(RequestForm.Code));
                b.Property(x => x.RequestOrganizationUnitId).HasColumnName(nameof(RequestForm.RequestOrganizationUnitId));
                b.Property(x => x.RequestOrganizationUnitName).HasColumnName(nameof(RequestForm.RequestOrganizationUnitName));
                b.Property(x => x.UserPlace).HasColumnName(nameof(RequestForm.UserPlace));
                b.Property(x => x.CancelRemark).HasColumnName(nameof(RequestForm.CancelRemark));
                b.Property(x => x.DockNo).HasColumnName(nameof(RequestForm.DockNo));
                b.Property(x => x.PlanUseTime).HasColumnName(nameof(RequestForm.PlanUseTime));
                b.Property(x => x.Remark).HasColumnName(nameof(RequestForm.Remark));
                b.Property(x => x.BusinessType).HasColumnName(nameof(RequestForm.BusinessType));
                // Items and Attachments point back through RequestFormId. No delete behaviour is
                // set, so EF Core's default decides what a form delete does to them.
                b.HasMany(x => x.Items).WithOne().HasForeignKey(x => x.RequestFormId);
                b.HasMany(x => x.Attachments).WithOne().HasForeignKey(x => x.RequestFormId);
                // These are two separate non-unique indexes. Code is not unique at database level,
                // so two forms can share a code unless the application checks for it.
                b.HasIndex(x => x.Code); b.HasIndex(x => x.RequestDate);
            });
            builder.Entity<RequestFormAttachment>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "RequestFormAttachments", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.FileToken).HasColumnName(nameof(RequestFormAttachment.FileToken));
                b.Property(x => x.FileName).HasColumnName(nameof(RequestFormAttachment.FileName));
                b.Property(x => x.FileSize).HasColumnName(nameof(RequestFormAttachment.FileSize));
                b.Property(x => x.FileType).HasColumnName(nameof(RequestFormAttachment.FileType));
                // Attachments are keyed by (FileToken, RequestFormId), so one file token can be
                // attached to several forms but only once to each. RequestFormId is also the
                // foreign key set by RequestForm.Attachments.
                b.HasKey(x => new { x.FileToken, x.RequestFormId });
            });
            builder.Entity<RequestFormItem>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "RequestFormItems", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.RequestFormId).HasColumnName(nameof(RequestFormItem.RequestFormId)).IsRequired();
                b.Property(x => x.ProductSkuId).HasColumnName(nameof(RequestFormItem.ProductSkuId));
                // Num is NOT NULL and uses the shared decimal type, as do Price and CompletedNum
                // below, so fractional quantities such as 0.25 are kept.
                b.Property(x => x.Num).HasColumnName(nameof(RequestFormItem.Num)).HasColumnType(DefaultDecimalTypeString).IsRequired();
                b.Property(x => x.Remark).HasColumnName(nameof(RequestFormItem.Remark));
                b.HasOne<Product>(x => x.Product).WithMany().HasForeignKey(x => x.ProductId).OnDelete(DeleteBehavior.NoAction);
                b.Property(x => x.Price).HasColumnName(nameof(RequestFormItem.Price)).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.CompletedNum).HasColumnType(DefaultDecimalTypeString);
                // An item refers to StoreRoom twice, as Room and ToRoom, and to a StoreRoomArea
                // through ToShelfId. All three use NoAction, so the database refuses to delete a
                // room or area while any request item names it under any of these keys.
                b.HasOne<StoreRoom>(x => x.Room).WithMany().HasForeignKey(x => x.RoomId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<StoreRoom>(x => x.ToRoom).WithMany().HasForeignKey(x => x.ToRoomId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<StoreRoomArea>(x => x.ToRoomArea).WithMany().HasForeignKey(x => x.ToShelfId).OnDelete(DeleteBehavior.NoAction);
            });
            builder.Entity<ProductSku>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "ProductSkus", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(ProductSku.TenantId));
                b.Property(x => x.ProductId).HasColumnName(nameof(ProductSku.ProductId)).IsRequired();
                b.Property(x => x.ProductionDate).HasColumnName(nameof(ProductSku.ProductionDate));
                // ProductId and RoomId are NOT NULL, so every SKU row belongs to one product in
                // one room. ShelfId below points at a StoreRoomArea row.
                b.Property(x => x.RoomId).HasColumnName(nameof(ProductSku.RoomId)).IsRequired();
                b.Property(x => x.ShelfId).HasColumnName(nameof(ProductSku.ShelfId));
                b.Property(x => x.Num).HasColumnName(nameof(ProductSku.Num)).HasColumnType(DefaultDecimalTypeString).IsRequired();
                // WithMany(x => x.CurrentStocks) ties this relationship to Product's CurrentStocks
                // collection, so loading that collection yields ProductSku rows. This collection
                // is separate from the Product.CurrentStock decimal column mapped above.
                b.HasOne<Product>(x => x.Product).WithMany(x => x.CurrentStocks).HasForeignKey(x => x.ProductId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<StoreRoom>(x => x.Room).WithMany().HasForeignKey(x => x.RoomId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<StoreRoomArea>(x => x.RoomArea).WithMany().HasForeignKey(x => x.ShelfId).OnDelete(DeleteBehavior.NoAction);
                // These two non-unique indexes serve lookups of a product's SKU rows and of a
                // room's SKU rows.
                b.HasIndex(x=>x.ProductId);
                b.HasIndex(x=>x.RoomId);
            });
            builder.Entity<Inventory>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "Inventories", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(Inventory.TenantId));
                // ProductId, OperateType, Num, Batch and IsAccounOf are NOT NULL. This block
                // declares no foreign key for ProductId.
                b.Property(x => x.ProductId).HasColumnName(nameof(Inventory.ProductId)).IsRequired();
                b.Property(x => x.OperateType).HasColumnName(nameof(Inventory.OperateType)).IsRequired();
                b.Property(x => x.Num).HasColumnName(nameof(Inventory.Num)).HasColumnType(DefaultDecimalTypeString).IsRequired();
                b.Property(x => x.Batch).HasColumnName(nameof(Inventory.Batch)).IsRequired();
                b.Property(x => x.IsAccounOf).HasColumnName(nameof(Inventory.IsAccounOf)).IsRequired();
                b.Property(x => x.OperatorName).HasColumnName(nameof(Inventory.OperatorName)).HasMaxLength(64);
                b.Property(x => x.OperatorId).HasColumnName(nameof(Inventory.OperatorId));
                b.Property(x => x.OperationTime).HasColumnName(nameof(Inventory.OperationTime));
            });
            builder.Entity<StoreForm>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreForms", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(StoreForm.TenantId));
                b.Property(x => x.Title).HasColumnName(nameof(StoreForm.Title)).HasMaxLength(128);
                // Batch is capped at 32 characters and indexed further down. The index is not
                // unique, so several store forms may share one batch value.
                b.Property(x => x.Batch).HasColumnName(nameof(StoreForm.Batch)).HasMaxLength(32);
                b.Property(x => x.RequestFormId).HasColumnName(nameof(StoreForm.RequestFormId));
                b.Property(x => x.FormType).HasColumnName(nameof(StoreForm.FormType)).IsRequired();
                b.Property(x => x.OperatorId).HasColumnName(nameof(StoreForm.OperatorId));
                b.Property(x => x.OperatorName).HasColumnName(nameof(StoreForm.OperatorName));
                b.Property(x => x.OperationTime).HasColumnName(nameof(StoreForm.OperationTime));
                b.Property(x => x.Remark).HasColumnName(nameof(StoreForm.Remark)).HasMaxLength(1024);
                // Items and Images both point back through FormId and use EF Core's default delete
                // behaviour.
                b.HasMany(x => x.Items).WithOne().HasForeignKey(x => x.FormId);
                b.HasMany(x => x.Images).WithOne().HasForeignKey(x => x.FormId);
                // CreationTime and Batch each get their own non-unique index.
                b.HasIndex(x=>x.CreationTime);
                b.HasIndex(x => x.Batch);
            });
            builder.Entity<StoreFormImage>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreFormImages", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                // Images are keyed by (FormId, FileToken, ItemId), so the same file can appear on
                // several items of one form, but only once per item. Saving a second row with all
                // three values equal fails.
                b.HasKey(x => new { x.FormId, x.FileToken, x.ItemId });
            });
            builder.Entity<StoreFormItem>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreFormItems", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.ProductId).HasColumnName(nameof(StoreFormItem.ProductId));
                b.Property(x => x.ReturnedCount).HasColumnName(nameof(StoreFormItem.ReturnedCount)).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.IsReturned).HasColumnName(nameof(StoreFormItem.IsReturned));
                // The Product, Room, ProductSku and RoomArea (ShelfId) relationships in this block
                // set no delete behaviour. EF Core's default therefore applies: cascade when the
                // foreign key is non-nullable, otherwise the key is nulled on tracked rows. This
                // differs from the NoAction used in RequestFormItem.
                b.HasOne<Product>(x => x.Product).WithMany().HasForeignKey(x => x.ProductId);
                // Num and NumBefore only get the decimal type; their column names default to the
                // property names.
                b.Property(x => x.Num).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.NumBefore).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.Remark).HasColumnName(nameof(StoreFormItem.Remark));
                b.HasOne<StoreRoom>(x => x.Room).WithMany().HasForeignKey(x => x.RoomId);
                b.HasOne<ProductSku>(x => x.ProductSku).WithMany().HasForeignKey(x => x.ProductSkuId);
                b.HasOne<StoreRoomArea>(x => x.RoomArea).WithMany().HasForeignKey(x => x.ShelfId);
            });
            builder.Entity<StoreCheckPlan>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreCheckPlans", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(StoreCheckPlan.TenantId));
                b.Property(x => x.Name).HasColumnName(nameof(StoreCheckPlan.Name)).IsRequired().HasMaxLength(512);
                b.Property(x => x.Cron).HasColumnName(nameof(StoreCheckPlan.Cron)).HasMaxLength(36);   //cron表达式
                b.Property(x => x.DateBegin).HasColumnName(nameof(StoreCheckPlan.DateBegin)); //计划开始时间
                b.Property(x => x.DateEnd).HasColumnName(nameof(StoreCheckPlan.DateEnd));  //计划结束时间
                b.Property(x => x.PeriodDay).HasColumnName(nameof(StoreCheckPlan.PeriodDay)); //间隔天数
                b.Property(x => x.PeriodHour).HasColumnName(nameof(StoreCheckPlan.PeriodHour)); //间隔小时
                b.Property(x => x.Status).HasColumnName(nameof(StoreCheckPlan.Status));
                b.Property(x => x.PlanType).HasColumnName(nameof(StoreCheckPlan.PlanType));  //盘点计划类型
                b.Property(x => x.Description).HasColumnName(nameof(StoreCheckPlan.Description)).HasMaxLength(2048);
                // Plan items refer back through PlanId. Together with StoreCheckPlanItem's
                // composite key below, each room can appear at most once per plan.
                b.HasMany(x => x.Items).WithOne().HasForeignKey(x => x.PlanId);
            });
            builder.Entity<StoreCheckPlanItem>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreCheckPlanItems", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.HasOne<StoreRoom>(x => x.Room).WithMany().HasForeignKey(x => x.RoomId).OnDelete(DeleteBehavior.NoAction);
                // The (PlanId, RoomId) key makes adding the same room to a plan twice fail on
                // save. Because the Room relationship is NoAction, the database refuses to delete
                // a room while any plan item lists it.
                b.HasKey(x => new { x.PlanId, x.RoomId });
            });
            builder.Entity<StoreCheckJob>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreCheckJobs", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(StoreCheckJob.TenantId));
                b.Property(x => x.PlanId).HasColumnName(nameof(StoreCheckJob.PlanId));
                b.Property(x => x.RoomId).HasColumnName(nameof(StoreCheckJob.RoomId));
                b.Property(x => x.DateBegin).HasColumnName(nameof(StoreCheckJob.DateBegin));
                b.Property(x => x.DateEnd).HasColumnName(nameof(StoreCheckJob.DateEnd));
                // Both parents use NoAction, so a plan or room cannot be deleted in the database
                // while jobs still refer to it. DateBegin and DateEnd are indexed separately for
                // date-range queries.
                b.HasOne<StoreCheckPlan>(x => x.Plan).WithMany().HasForeignKey(x => x.PlanId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<StoreRoom>(x => x.Room).WithMany().HasForeignKey(x => x.RoomId).OnDelete(DeleteBehavior.NoAction);
                b.HasIndex(x => x.DateBegin);
                b.HasIndex(x=>x.DateEnd);
            });
            builder.Entity<StoreCheckForm>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreCheckForms", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.TenantId).HasColumnName(nameof(StoreCheckForm.TenantId));
                b.Property(x => x.RoomId).HasColumnName(nameof(StoreCheckForm.RoomId));
                b.Property(x => x.PlanId).HasColumnName(nameof(StoreCheckForm.PlanId));
                b.Property(x => x.JobId).HasColumnName(nameof(StoreCheckForm.JobId));
                b.Property(x => x.UserId).HasColumnName(nameof(StoreCheckForm.UserId));
                b.Property(x => x.UserName).HasColumnName(nameof(StoreCheckForm.UserName)).HasMaxLength(512);
                // AbnormalCount uses the shared decimal type, not an integer column.
                b.Property(x => x.AbnormalCount).HasColumnType(DefaultDecimalTypeString);
                // Room, Plan and Job use NoAction, so none of them can be deleted while a check
                // form still references it.
                b.HasOne<StoreRoom>(x => x.Room).WithMany().HasForeignKey(x => x.RoomId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<StoreCheckPlan>(x => x.Plan).WithMany().HasForeignKey(x => x.PlanId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<StoreCheckJob>(x => x.Job).WithMany().HasForeignKey(x => x.JobId).OnDelete(DeleteBehavior.NoAction);
                // Users, Items and Products are three child tables that all point back through a
                // column named FormId. Each uses EF Core's default delete behaviour.
                b.HasMany(x => x.Users).WithOne().HasForeignKey(x => x.FormId);
                b.HasMany(x => x.Items).WithOne().HasForeignKey(x => x.FormId);
                b.HasMany(x => x.Products).WithOne().HasForeignKey(x => x.FormId);
                b.HasIndex(x => x.CreationTime);
            });
            builder.Entity<StoreCheckFormProduct>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreCheckFormProducts", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.HasOne<Product>(x => x.Product).WithMany().HasForeignKey(x => x.ProductId).OnDelete(DeleteBehavior.NoAction);
                // The (ProductId, FormId) key lists a product at most once per check form. The
                // Product relationship is NoAction.
                b.HasKey(x => new { x.ProductId, x.FormId });
            });
            builder.Entity<StoreCheckFormItem>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreCheckFormItems", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                // Product, ProductSku and RoomArea (ShelfId) use NoAction, but the Room
                // relationship keeps EF Core's default. Deleting a StoreRoom therefore treats
                // these items differently from deleting any of the other three parents.
                b.HasOne<Product>(x => x.Product).WithMany().HasForeignKey(x => x.ProductId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<ProductSku>(x => x.ProductSku).WithMany().HasForeignKey(x => x.ProductSkuId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<StoreRoomArea>(x => x.RoomArea).WithMany().HasForeignKey(x => x.ShelfId).OnDelete(DeleteBehavior.NoAction);
                b.HasOne<StoreRoom>(x => x.Room).WithMany().HasForeignKey(x => x.RoomId);
                // BeforeNum and NewNum use the shared decimal type, so both counts keep six
                // decimal places.
                b.Property(x => x.BeforeNum).HasColumnName(nameof(StoreCheckFormItem.BeforeNum)).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.NewNum).HasColumnName(nameof(StoreCheckFormItem.NewNum)).HasColumnType(DefaultDecimalTypeString);
            });
            builder.Entity<StoreCheckFormUser>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreCheckFormUsers", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.UserId).HasColumnName(nameof(StoreCheckFormUser.UserId));
                b.Property(x => x.UserName).HasColumnName(nameof(StoreCheckFormUser.UserName));
                // FormItemId is mapped as a plain column, and this block declares no relationship
                // for it. The FormId link is set through StoreCheckForm.Users.
                b.Property(x => x.FormItemId).HasColumnName(nameof(StoreCheckFormUser.FormItemId));
                b.Property(x => x.CheckTime).HasColumnName(nameof(StoreCheckFormUser.CheckTime));
            });
            builder.Entity<StoreBox>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreBoxes", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                // The box dimensions use the shared decimal type. Code is capped at 128 characters
                // and gets a non-unique index, so codes may repeat.
                b.Property(x => x.Length).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.Width).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.Height).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.Code).HasMaxLength(128);
                b.Property(x => x.Description).HasMaxLength(2048);
                b.HasIndex(x => x.Code);
            });
            builder.Entity<StoreBoxSuggest>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "StoreBoxSuggests", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                // The (StoreBoxId, ProductId) key pairs a box with a product at most once. This
                // block declares no foreign keys, so the database does not check that either id
                // exists.
                b.HasKey(x => new { x.StoreBoxId, x.ProductId });
            });
            builder.Entity<ProductStockLock>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "ProductStockLocks", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                // Both foreign keys have no navigation property and no delete behaviour, so EF
                // Core's default applies. Quantity uses the shared decimal type, and each key
                // column gets its own non-unique index.
                b.HasOne<Product>().WithMany().HasForeignKey(x => x.ProductId);
                b.HasOne<RequestForm>().WithMany().HasForeignKey(x => x.RequestFormId);
                b.Property(x => x.Quantity).HasColumnType(DefaultDecimalTypeString);
                b.HasIndex(x => x.ProductId);
                b.HasIndex(x => x.RequestFormId);
            });
            builder.Entity<ProductStock>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "ProductStocks", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                // TotalQuantity, AvailableQuantity and LockedQuantity use the shared decimal type.
                // The mapping adds no constraint that ties the three values to each other.
                b.Property(x => x.TotalQuantity).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.AvailableQuantity).HasColumnType(DefaultDecimalTypeString);
                b.Property(x => x.LockedQuantity).HasColumnType(DefaultDecimalTypeString);
                b.HasOne<Product>(x => x.Product).WithMany().HasForeignKey(x => x.ProductId);
                b.HasIndex(x => x.ProductId);
            });
            builder.Entity<ProductCode>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "ProductCodes", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                b.Property(x => x.ProductId).HasColumnName(nameof(ProductCode.ProductId));
                b.Property(x => x.CodeCount).HasColumnName(nameof(ProductCode.CodeCount));
                // Items point back through ProductCodeId. The Product foreign key has no
                // navigation property and uses EF Core's default delete behaviour.
                b.HasMany(x => x.Items).WithOne().HasForeignKey(x => x.ProductCodeId);
                b.HasOne<Product>().WithMany().HasForeignKey(x => x.ProductId);
            });
            builder.Entity<ProductCodeItem>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "ProductCodeItems", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                // Code is capped at 512 characters. It has no index and no uniqueness constraint.
                b.Property(x => x.Code).HasMaxLength(512).HasColumnName(nameof(ProductCodeItem.Code));
            });
            builder.Entity<BusinessLink>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "BusinessLinks", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                // EntityId and BusinessId are strings of up to 128 characters with no foreign key,
                // so they can hold keys of any entity kind. Both are indexed, so a link can be
                // found from either side.
                b.Property(x => x.EntityId).HasMaxLength(128);
                b.Property(x => x.BusinessId).HasMaxLength(128);
                b.HasIndex(x => x.EntityId);
                b.HasIndex(x => x.BusinessId);
            });
            builder.Entity<RoomStock>(b =>
            {
                b.ToTable(SparePartManagementDbProperties.DbTablePrefix + "RoomStocks", SparePartManagementDbProperties.DbSchema);
                b.ConfigureByConvention();
                // RoomId is a foreign key to StoreRoom with no navigation property and EF Core's
                // default delete behaviour. It is indexed for per-room lookups.
                b.HasOne<StoreRoom>().WithMany().HasForeignKey(x => x.RoomId);
                b.HasIndex(x => x.RoomId);
            });
    }
}
