/*
 * Checks what the product repository returns over a small seeded inventory. SeedStockAsync spreads
 * Bolt's stock over SKUs in two rooms and two shelves, and each test asserts the searches,
 * lookups, stock sums, child queries and period in/out totals over that data. Per-room and
 * per-shelf figures in the assertions are sums of the seeded SKU quantities, while the in and out
 * counts come from store form items dated inside the queried period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.ProductFactories;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.ProductStocks;
using Jalrinix.SparePartManagement.StoreForms;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Jalrinix.SparePartManagement.Suppliers;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace Jalrinix.SparePartManagement;

public class ProductTests : SparePartManagementTestBase
{
    public ProductTests(SparePartManagementFixture fixture) : base(fixture)
    {
    }

    private IProductRepository Products => Get<IProductRepository>();

    /// <summary>
    /// Bolt (supplier, category, factory, stock row) with SKUs in room 1 on shelves A1 (3) and A2
    /// (5) and in room 2 without shelf (4); Nut with no SKU; room 3 holds nothing.
    /// </summary>
    private async Task<(Product Bolt, Product Nut, StoreRoom Room1, StoreRoom Room2, StoreRoom Room3, StoreRoomArea A1, StoreRoomArea A2, ProductCategory Category)> SeedStockAsync()
    {
        var supplier = await Insert(new Supplier { SupplierName = "Acme" });
        var category = await Get<IProductCategoryRepository>().InsertAsync(new ProductCategory { Name = "Fasteners" }, autoSave: true);
        var factory = await Insert(new ProductFactory { FactoryName = "Works" });
        var room1 = await Insert(new StoreRoom { Name = "Room 1", Code = "R1" });
        var room2 = await Insert(new StoreRoom { Name = "Room 2", Code = "R2" });
        // Room 3 is the room that the stock tests query to get a zero total with no SKU behind it.
        var room3 = await Insert(new StoreRoom { Name = "Room 3", Code = "R3" });
        var a1 = await Insert(new StoreRoomArea { RoomId = room1.Id, AreaName = "A1" });
        var a2 = await Insert(new StoreRoomArea { RoomId = room1.Id, AreaName = "A2" });
        var bolt = await Products.InsertAsync(new Product
        {
            Name = "Bolt", ProductCode = "B-100", CurrentStock = 12, CurrentRoomId = room1.Id,
            SupplierId = supplier.Id, ProductCategoryId = category.Id, ProductFactoryId = factory.Id
        }, autoSave: true);
        // Nut sets CurrentRoomId to Room 1 but gets no SKU, which lets the tests tell a product's
        // current room apart from where its stock lies.
        var nut = await Products.InsertAsync(new Product { Name = "Nut", ProductCategoryId = category.Id, CurrentRoomId = room1.Id }, autoSave: true);
        // The ProductStock row's 12 happens to equal the SKU sum (3 + 5 + 4);
        // GetWithNavigationPropertiesAsync reads this row as Stock.
        await Insert(new ProductStock { ProductId = bolt.Id, TotalQuantity = 12 });
        await Insert(new ProductSku { ProductId = bolt.Id, RoomId = room1.Id, ShelfId = a1.Id, Num = 3 });
        await Insert(new ProductSku { ProductId = bolt.Id, RoomId = room1.Id, ShelfId = a2.Id, Num = 5 });
        // This SKU has no ShelfId, so it adds to Room 2's total only and produces no shelf entry.
        await Insert(new ProductSku { ProductId = bolt.Id, RoomId = room2.Id, Num = 4 });
        return (bolt, nut, room1, room2, room3, a1, a2, category);
    }

    [Fact]
    public async Task J8_product_search_filters_sorts_and_counts()
    {
        await Products.InsertAsync(new Product { Name = "Bolt M8", Specification = "steel", CurrentStock = 0 }, autoSave: true);
        var m6 = await Products.InsertAsync(new Product { Name = "Bolt M6", Specification = "steel", CurrentStock = 5 }, autoSave: true);
        var nut = await Products.InsertAsync(new Product { Name = "Nut", Unit = "Bolt box", CurrentStock = 2 }, autoSave: true);

        // Nut matches "Bolt" only through its Unit, "Bolt box", so filterText searches Unit too;
        // with no sorting the list is in name order.
        var list = await Products.GetListAsync(filterText: "Bolt");
        Assert.Equal(new[] { "Bolt M6", "Bolt M8", "Nut" }, list.Select(x => x.Name));
        // Each of name and specification filters its own column; both Bolts say steel, and Nut
        // fails the name filter.
        Assert.Equal(2, await Products.GetCountAsync(name: "Bolt", specification: "steel"));
        // ignoreEmptyStock drops Bolt M8, whose CurrentStock is 0, leaving Bolt M6 with 5.
        Assert.Equal(new[] { m6.Id }, (await Products.GetListAsync(name: "Bolt", ignoreEmptyStock: true)).Select(x => x.Id));
        Assert.Equal(new[] { nut.Id }, (await Products.GetListAsync(ids: new List<Guid> { nut.Id })).Select(x => x.Id));
        Assert.Equal("Nut", (await Products.GetListAsync(sorting: "Name desc", maxResultCount: 1)).Single().Name);
    }

    [Fact]
    public async Task J9_product_lookup_by_code_qr_code_and_untracked_id()
    {
        var product = await Products.InsertAsync(new Product
        {
            Name = "Valve", ProductCode = "V-10",
            QrCodes = { new ProductQrCode { QrCode = "qr-1" }, new ProductQrCode { QrCode = "qr-2" } }
        }, autoSave: true);

        // FindByCodeAsync matches the whole code: "V-1", a prefix of "V-10", finds nothing.
        Assert.Equal(product.Id, (await Products.FindByCodeAsync("V-10"))!.Id);
        Assert.Null(await Products.FindByCodeAsync("V-1"));
        var byQr = await Products.FindByQrCodeAsync("qr-2");
        // A product found through one QR code comes back with both of its QR codes loaded, not
        // just the one that matched.
        Assert.Equal(2, byQr!.QrCodes.Count);
        Assert.Null(await Products.FindByQrCodeAsync("qr-3"));

        using var scope = ServiceProvider.CreateScope();
        // A fresh scope has its own context, so an empty change tracker afterwards shows that this
        // read attached nothing.
        var untracked = await scope.ServiceProvider.GetRequiredService<IProductRepository>().FindByIdAndNoTracking(product.Id);
        Assert.Equal("Valve", untracked.Name);
        Assert.Empty(scope.ServiceProvider.GetRequiredService<SparePartManagementDbContext>().ChangeTracker.Entries());
    }

    [Fact]
    public async Task J10_product_with_navigation_properties_and_stock()
    {
        var seed = await SeedStockAsync();

        var bolt = await Products.GetWithNavigationPropertiesAsync(seed.Bolt.Id);
        Assert.Equal("Acme", bolt.Supplier!.SupplierName);
        Assert.Equal("Fasteners", bolt.ProductCategory!.Name);
        Assert.Equal("Works", bolt.ProductFactory!.FactoryName);
        // Stock is the ProductStock row (12), not a sum worked out from the SKUs.
        Assert.Equal(12, bolt.Stock!.TotalQuantity);
        var nut = await Products.GetWithNavigationPropertiesAsync(seed.Nut.Id);
        // Missing relations come back as null navigations, and an unknown id gives null rather
        // than throwing.
        Assert.Null(nut.Supplier);
        Assert.Null(nut.Stock);
        Assert.Null(await Products.GetWithNavigationPropertiesAsync(Guid.NewGuid()));
    }

    [Fact]
    public async Task J11_product_list_with_navigation_gives_one_row_a_product_and_stock_per_room_and_shelf()
    {
        var seed = await SeedStockAsync();

        // With no filters, each product appears once in name order, and the count agrees.
        var list = await Products.GetListWithNavigationPropertiesAsync();
        Assert.Equal(new[] { "Bolt", "Nut" }, list.Select(x => x.Product.Name));
        Assert.Equal(2, await Products.GetCountWithNavigationPropertiesAsync());
        // Bolt's StockWithRooms has one entry per room with RoomArea null, summing all its SKUs
        // there (Room 1: 3 + 5 = 8), plus one entry per shelf. Room 2's only SKU has no shelf, so
        // Room 2 gets just its room entry, making four entries in all.
        var stock = list[0].StockWithRooms.Select(s => (s.Room!.Name, s.RoomArea?.AreaName, s.TotalQuantity)).ToList();
        Assert.Equal(4, stock.Count);
        Assert.Contains(("Room 1", null, 8m), stock);
        Assert.Contains(("Room 1", "A1", 3m), stock);
        Assert.Contains(("Room 1", "A2", 5m), stock);
        Assert.Contains(("Room 2", null, 4m), stock);
        Assert.Equal("Acme", list[0].Supplier!.SupplierName);
        // Nut has no SKU, so its list is empty even though its current room is Room 1.
        Assert.Empty(list[1].StockWithRooms);

        var inRoom2 = await Products.GetListWithNavigationPropertiesAsync(roomId: seed.Room2.Id);
        // With roomId set, only that room's stock is listed: Bolt has a single Room 2 entry of 4.
        Assert.Equal(("Bolt", 4m), (inRoom2.Single().Product.Name, inRoom2.Single().StockWithRooms.Single().TotalQuantity));
        Assert.Equal(1, await Products.GetCountWithNavigationPropertiesAsync(roomId: seed.Room2.Id));
        // With a shelf as well, the room entry and the shelf entry both count only SKUs on that
        // shelf, so each is 5 rather than the room's 8.
        var onShelf = await Products.GetListWithNavigationPropertiesAsync(roomId: seed.Room1.Id, roomAreaId: seed.A2.Id);
        Assert.Equal(new[] { 5m, 5m }, onShelf.Single().StockWithRooms.Select(s => s.TotalQuantity));
    }

    [Fact]
    public async Task J11_filter_branches_ids_and_shelf_without_room()
    {
        var seed = await SeedStockAsync();

        // An empty ids list matches nothing; null skips the filter.
        Assert.Empty(await Products.GetListWithNavigationPropertiesAsync(ids: new List<Guid>()));
        Assert.Equal(0, await Products.GetCountWithNavigationPropertiesAsync(ids: new List<Guid>()));
        Assert.Equal(2, await Products.GetCountWithNavigationPropertiesAsync(ids: null));
        // A shelf filter without a room is ignored.
        Assert.Equal(2, (await Products.GetListWithNavigationPropertiesAsync(roomAreaId: seed.A1.Id)).Count);
        // Together the filters leave only Bolt; Nut has no supplier.
        Assert.Equal(new[] { "Bolt" }, (await Products.GetListWithNavigationPropertiesAsync(supplierId: seed.Bolt.SupplierId, ignoreEmptyStock: true)).Select(x => x.Product.Name));
    }

    [Fact]
    public async Task J12_product_stock_in_rooms_shelves_and_categories()
    {
        var seed = await SeedStockAsync();

        // Sums Bolt's SKUs in Room 1 (3 + 5 = 8) and loads the Room.
        var inRoom1 = await Products.FindProductStockInRoomAsync(seed.Bolt.Id, seed.Room1.Id);
        Assert.Equal((8m, "Room 1"), (inRoom1.TotalQuantity, inRoom1.Room!.Name));
        // A room without SKUs for the product gives a zero total with Room left null, not null and
        // not an exception.
        var empty = await Products.FindProductStockInRoomAsync(seed.Bolt.Id, seed.Room3.Id);
        Assert.Equal((0m, null), (empty.TotalQuantity, empty.Room));

        // A shelf total loads both the shelf and the room that holds it.
        var onShelf = await Products.GetProductStockInRoomAreaAsync(seed.Bolt.Id, seed.A2.Id);
        Assert.Equal((5m, "A2", "Room 1"), (onShelf.TotalQuantity, onShelf.RoomArea!.AreaName, onShelf.Room!.Name));

        // One entry per product of the category with stock in the room: Nut has no SKU, so only
        // Bolt with 8 appears.
        var byCategory = await Products.FindProductCategoryStockInRoomAsync(seed.Category.Id, seed.Room1.Id);
        Assert.Equal((seed.Bolt.Id, 8m), (byCategory.Single().ProductId, byCategory.Single().TotalQuantity));
    }

    [Fact]
    public async Task J12_stock_in_rooms_lists_every_room_with_zero_where_there_is_none()
    {
        var seed = await SeedStockAsync();

        // Null roomIds lists all three rooms, including Room 3 with 0.
        var all = await Products.GetProductStockInRoomsAsync(seed.Bolt.Id, null);
        Assert.Equal(3, all.Count);
        Assert.Equal(8, all.Single(x => x.RoomId == seed.Room1.Id).TotalQuantity);
        Assert.Equal(4, all.Single(x => x.RoomId == seed.Room2.Id).TotalQuantity);
        // Unlike FindProductStockInRoomAsync, an empty room here still carries its Room.
        Assert.Equal((0m, "Room 3"), (all.Single(x => x.RoomId == seed.Room3.Id).TotalQuantity, all.Single(x => x.RoomId == seed.Room3.Id).Room!.Name));

        // Only the rooms in roomIds are listed.
        var limited = await Products.GetProductStockInRoomsAsync(seed.Bolt.Id, new[] { seed.Room2.Id, seed.Room3.Id });
        // Ordering by room name lines the totals up as Room 2 (4), then Room 3 (0).
        Assert.Equal(new[] { 4m, 0m }, limited.OrderBy(x => x.Room!.Name).Select(x => x.TotalQuantity));
    }

    [Fact]
    public async Task J13_product_children_raise_the_parent_child_count()
    {
        var seed = await SeedStockAsync();
        // Inserting products with ParentId set raises the parent's ChildCount, which is read back
        // below as 2.
        var child = await Products.InsertAsync(new Product { Name = "Bolt part", ParentId = seed.Bolt.Id }, autoSave: true);
        await Products.InsertAsync(new Product { Name = "Bolt cap", ParentId = seed.Bolt.Id }, autoSave: true);
        await Insert(new ProductSku { ProductId = child.Id, RoomId = seed.Room1.Id, ShelfId = seed.A1.Id, Num = 2 });
        // Two SKUs of the same child on shelf A1 add up to 3.
        await Insert(new ProductSku { ProductId = child.Id, RoomId = seed.Room1.Id, ShelfId = seed.A1.Id, Num = 1 });

        Assert.Equal(2, (await Products.FindByIdAndNoTracking(seed.Bolt.Id)).ChildCount);
        Assert.Equal(2, await Products.GetChildCountAsync(seed.Bolt.Id));
        Assert.Equal(new[] { "Bolt cap", "Bolt part" }, (await Products.GetChildrenAsync(seed.Bolt.Id)).Select(x => x.Name).OrderBy(x => x));
        var stock = await Products.GetChildrenStockInRoomAreaAsync(seed.Bolt.Id, seed.A1.Id);
        // Only the children's stock counts: Bolt's own A1 SKU is left out, and Bolt cap, with no
        // SKU, gets no entry.
        Assert.Equal((child.Id, 3m, "A1"), (stock.Single().ProductId, stock.Single().TotalQuantity, stock.Single().RoomArea!.AreaName));
        // Nut has no children, so the list is empty.
        Assert.Empty(await Products.GetChildrenStockInRoomAreaAsync(seed.Nut.Id, seed.A1.Id));

        // A ParentId that matches no product makes InsertAsync throw EntityNotFoundException.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => Products.InsertAsync(new Product { Name = "Orphan", ParentId = Guid.NewGuid() }, autoSave: true));
    }

    [Fact]
    public async Task J14_products_by_category_and_in_room_are_paged()
    {
        var seed = await SeedStockAsync();
        await Products.InsertAsync(new Product { Name = "Washer", ProductCategoryId = seed.Category.Id }, autoSave: true);

        // The category holds Bolt, Nut and Washer; in name order, skip 1 and take 1 give Nut.
        Assert.Equal(new[] { "Nut" }, (await Products.GetListByCategoryAsync(seed.Category.Id, maxResultCount: 1, skipCount: 1)).Select(x => x.Name));
        Assert.Equal(3, await Products.GetCountByCategoryAsync(seed.Category.Id));
        // Room membership here follows CurrentRoomId: Nut has no SKU yet is listed in Room 1,
        // while Washer, which sets no current room, is not.
        Assert.Equal(new[] { "Nut" }, (await Products.GetListInRoomAsync(seed.Room1.Id, "Name desc", maxResultCount: 1)).Select(x => x.Name));
        Assert.Equal(new[] { "Bolt", "Nut" }, (await Products.GetListInRoomAsync(seed.Room1.Id)).Select(x => x.Name));
        Assert.Equal(2, await Products.GetCountInRoomAsync(seed.Room1.Id));
    }

    [Fact]
    public async Task J15_products_with_in_and_out_counts_over_a_period()
    {
        var seed = await SeedStockAsync();
        var washer = await Products.InsertAsync(new Product { Name = "Washer" }, autoSave: true);
        var begin = new DateTime(2026, 3, 1);
        // Builds one form with a single item, in Room 1 unless roomId is given; NumBefore is what
        // lets an Adjust form count as in or out.
        async Task Form(StoreFormType type, DateTime time, Product product, decimal num, decimal? before = null, Guid? roomId = null)
        {
            await Insert(new StoreForm
            {
                FormType = type, OperationTime = time,
                Items = { new StoreFormItem { ProductId = product.Id, Num = num, NumBefore = before, RoomId = roomId ?? seed.Room1.Id } }
            });
        }
        await Form(StoreFormType.PurchaseIn, begin.AddDays(1), seed.Bolt, 10);
        await Form(StoreFormType.SaleOut, begin.AddDays(2), seed.Bolt, 3);
        await Form(StoreFormType.Adjust, begin.AddDays(3), seed.Bolt, 6, before: 9);
        // This PurchaseIn falls a day before begin, so its 100 counts toward neither total.
        await Form(StoreFormType.PurchaseIn, begin.AddDays(-1), seed.Bolt, 100);
        await Form(StoreFormType.Adjust, begin.AddDays(4), washer, 7, before: 5, roomId: seed.Room2.Id);

        // Every product is listed, even one with no form in the period, in name order.
        var list = await Products.GetListWithFormsAsync(begin, begin.AddMonths(1));
        Assert.Equal(new[] { "Bolt", "Nut", "Washer" }, list.Select(x => x.Product.Name));
        // Adjust counts its change: Bolt 9 to 6 is 3 out, Washer 5 to 7 is 2 in.
        Assert.Equal((10m, 6m), (list[0].InStoreCount, list[0].OutStoreCount));
        // Nut, with no form item in the period, gets null counts, while Washer, which has one,
        // gets 0 for the side it lacks.
        Assert.Equal((null, null), (list[1].InStoreCount, list[1].OutStoreCount));
        Assert.Equal((2m, 0m, 2m), (list[2].InStoreCount, list[2].OutStoreCount, list[2].TotalCount));
        // The count includes Nut as well.
        Assert.Equal(3, await Products.GetCountWithFormsAsync(begin, begin.AddMonths(1)));

        // Ascending InStoreCount with two results gives Washer (2), then Bolt (10); Nut, whose
        // count is null, is not among them.
        var sorted = await Products.GetListWithFormsAsync(begin, begin.AddMonths(1), sorting: "InStoreCount asc", maxResultCount: 2);
        Assert.Equal(new[] { "Washer", "Bolt" }, sorted.Select(x => x.Product.Name));

        // The room filter follows the form items' rooms, not the SKUs: Bolt has a Room 2 SKU of 4
        // but all its forms are in Room 1, so it is left out. Washer has no SKU, yet its single
        // stock entry names Room 2.
        var inRoom2 = await Products.GetListWithFormsAsync(begin, begin.AddMonths(1), roomId: seed.Room2.Id);
        Assert.Equal(("Washer", 2m, "Room 2"), (inRoom2.Single().Product.Name, inRoom2.Single().InStoreCount!.Value, inRoom2.Single().StockWithRooms.Single().Room!.Name));
        Assert.Equal(1, await Products.GetCountWithFormsAsync(begin, begin.AddMonths(1), roomId: seed.Room2.Id));
    }
}
