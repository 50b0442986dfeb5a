/*
 * Tests the stock-side repositories: product SKUs, inventory records, stock locks, product stock,
 * product codes and business links. Each test inserts a few rows with chosen quantities, times or
 * keys. It then reads through a freshly resolved repository and checks filters, sums, lookups and
 * paging against numbers worked out from those rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.BusinessLinking;
using Jalrinix.SparePartManagement.Inventories;
using Jalrinix.SparePartManagement.ProductCoding;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.ProductStockLocking;
using Jalrinix.SparePartManagement.ProductStocks;
using Jalrinix.SparePartManagement.RequestForms;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Xunit;

namespace Jalrinix.SparePartManagement;

public class StockTests : SparePartManagementTestBase
{
    public StockTests(SparePartManagementFixture fixture) : base(fixture)
    {
    }

    [Fact]
    public async Task J19_sku_search_sums_and_children()
    {
        var bolt = await Insert(new Product { Name = "Bolt" });
        // Bolt part is a child product of Bolt through ParentId, and its SKUs are what
        // GetChildrenAsync returns.
        var part = await Insert(new Product { Name = "Bolt part", ParentId = bolt.Id });
        var room = await Insert(new StoreRoom { Name = "Main", Code = "M" });
        var shelf = await Insert(new StoreRoomArea { RoomId = room.Id, AreaName = "Shelf" });
        var made = new DateTime(2026, 1, 15);
        var skus = Get<IProductSkuRepository>();
        await skus.InsertAsync(new ProductSku { ProductId = bolt.Id, RoomId = room.Id, ShelfId = shelf.Id, Num = 6, ProductionDate = made }, autoSave: true);
        await skus.InsertAsync(new ProductSku { ProductId = bolt.Id, RoomId = room.Id, Num = 0 }, autoSave: true);
        await skus.InsertAsync(new ProductSku { ProductId = part.Id, RoomId = room.Id, ShelfId = shelf.Id, Num = 2, ProductionDate = made }, autoSave: true);
        // The four SKUs differ in shelf, quantity and production date, so each filter below keeps
        // a different subset.
        await skus.InsertAsync(new ProductSku { ProductId = part.Id, RoomId = room.Id, ShelfId = shelf.Id, Num = 1 }, autoSave: true);

        var repository = Get<IProductSkuRepository>();
        // Only Bolt's two SKUs come back, 6 before 0 under Num desc, with Product, Room and
        // RoomArea loaded by includeDetails.
        var list = await repository.GetListAsync(productId: bolt.Id, includeDetails: true, sorting: "Num desc");
        Assert.Equal(new[] { 6m, 0m }, list.Select(x => x.Num));
        Assert.Equal(("Bolt", "Main", "Shelf"), (list[0].Product!.Name, list[0].Room!.Name, list[0].RoomArea!.AreaName));
        // ignoreEmpty drops the SKU with Num 0.
        Assert.Equal(1, await repository.GetCountAsync(productId: bolt.Id, ignoreEmpty: true));
        // Bolt's 6 and the part's 2 sit on the bounds and count. The part's 1 is below the range,
        // and Bolt's empty SKU has no shelf.
        Assert.Equal(2, await repository.GetCountAsync(shelfId: shelf.Id, numMin: 2, numMax: 6));
        // Setting min and max to the same date keeps the two SKUs made that day, so both bounds
        // are inclusive.
        Assert.Equal(2, await repository.GetCountAsync(productionDateMin: made, productionDateMax: made));
        // Bolt's sum is 6 plus 0 and leaves out the child product's SKUs. An unknown product sums
        // to 0.
        Assert.Equal(6, await repository.SumAsync(bolt.Id));
        Assert.Equal(0, await repository.SumAsync(Guid.NewGuid()));

        var children = await repository.GetChildrenAsync(new List<Guid> { part.Id }, room.Id, shelf.Id, made);
        Assert.Equal(2, children.Single().Num);
        // With no date, the lookup returns only the SKU that has none (Num 1) instead of ignoring
        // the date. An empty id list returns nothing.
        Assert.Equal(1, (await repository.GetChildrenAsync(new List<Guid> { part.Id }, room.Id, shelf.Id)).Single().Num);
        Assert.Empty(await repository.GetChildrenAsync(new List<Guid>(), room.Id, shelf.Id, made));
    }

    [Fact]
    public async Task J20_inventory_record_search_matches_one_operation_type()
    {
        var productId = Guid.NewGuid();
        var inventories = Get<IInventoryRepository>();
        var time = new DateTime(2026, 4, 1, 8, 0, 0);
        await inventories.InsertAsync(new Inventory { ProductId = productId, OperateType = InventoryOperate.In, Num = 10, Batch = "B-1", OperatorName = "Ann", OperationTime = time }, autoSave: true);
        await inventories.InsertAsync(new Inventory { ProductId = productId, OperateType = InventoryOperate.Out, Num = 4, Batch = "B-2", OperatorName = "Bo", OperationTime = time.AddDays(1) }, autoSave: true);

        var repository = Get<IInventoryRepository>();
        // operateType keeps only records of that exact operation.
        Assert.Equal(new[] { 10m }, (await repository.GetListAsync(operateType: InventoryOperate.In)).Select(x => x.Num));
        Assert.Equal(new[] { 4m }, (await repository.GetListAsync(operateType: InventoryOperate.Out)).Select(x => x.Num));
        Assert.Equal(1, await repository.GetCountAsync(operateType: InventoryOperate.In));
        // B- matches both batches, and the assertion expects the Out record first.
        Assert.Equal(new[] { 4m, 10m }, (await repository.GetListAsync(filterText: "B-", productId: productId)).Select(x => x.Num));
        // An matches part of Ann. Ann's record, at exactly the max time, counts, so the upper
        // bound is inclusive.
        Assert.Equal(1, await repository.GetCountAsync(operatorName: "An", operationTimeMax: time));
        Assert.Equal(1, await repository.GetCountAsync(numMin: 5));
    }

    [Fact]
    public async Task J28_stock_locks_find_and_sum()
    {
        var product = await Insert(new Product { Name = "Bolt" });
        var form1 = await Insert(new RequestForm { Title = "One" });
        var form2 = await Insert(new RequestForm { Title = "Two" });
        await Get<IProductStockLockRepository>().InsertAsync(new ProductStockLock { ProductId = product.Id, RequestFormId = form1.Id, Quantity = 2.5m }, autoSave: true);
        await Get<IProductStockLockRepository>().InsertAsync(new ProductStockLock { ProductId = product.Id, RequestFormId = form2.Id, Quantity = 4 }, autoSave: true);

        var locks = Get<IProductStockLockRepository>();
        // FindAsync takes the product id and then the request form id; swapping them finds
        // nothing.
        Assert.Equal(4, (await locks.FindAsync(product.Id, form2.Id))!.Quantity);
        Assert.Null(await locks.FindAsync(form2.Id, product.Id));
        // The two locks on Bolt add up to 2.5 plus 4, which is 6.5. A product without locks sums
        // to 0.
        Assert.Equal(6.5m, await locks.SumAsync(product.Id));
        Assert.Equal(0, await locks.SumAsync(Guid.NewGuid()));
    }

    [Fact]
    public async Task J29_product_stock_by_product_and_total()
    {
        var bolt = await Insert(new Product { Name = "Bolt" });
        var nut = await Insert(new Product { Name = "Nut" });
        await Get<IProductStockRepository>().InsertAsync(new ProductStock { ProductId = bolt.Id, TotalQuantity = 12, AvailableQuantity = 10, LockedQuantity = 2 }, autoSave: true);
        await Get<IProductStockRepository>().InsertAsync(new ProductStock { ProductId = nut.Id, TotalQuantity = 3 }, autoSave: true);

        var stocks = Get<IProductStockRepository>();
        Assert.Equal(10, (await stocks.FindByProductIdAsync(bolt.Id))!.AvailableQuantity);
        Assert.Null(await stocks.FindByProductIdAsync(Guid.NewGuid()));
        // The total adds the TotalQuantity of every row: 12 plus 3.
        Assert.Equal(15, await stocks.GetTotalStockAsync());
    }

    [Fact]
    public async Task J30_product_codes_by_code_product_and_paged_items()
    {
        var product = await Insert(new Product { Name = "Pump" });
        var code = new ProductCode { ProductId = product.Id, CodeCount = 3 };
        var first = new DateTime(2026, 2, 1);
        // Items are added out of creation order: PC-3 is the latest and PC-1 the earliest.
        code.Items.Add(new ProductCodeItem { Code = "PC-3", CreationTime = first.AddHours(2) });
        code.Items.Add(new ProductCodeItem { Code = "PC-1", CreationTime = first });
        code.Items.Add(new ProductCodeItem { Code = "PC-2", CreationTime = first.AddHours(1) });
        await Get<IProductCodeRepository>().InsertAsync(code, autoSave: true);

        var codes = Get<IProductCodeRepository>();
        // Any item code finds its owning ProductCode, but only as a whole code, so PC finds
        // nothing.
        Assert.Equal(code.Id, (await codes.FindByCodeAsync("PC-2"))!.Id);
        Assert.Null(await codes.FindByCodeAsync("PC"));
        Assert.Equal(3, (await codes.FindByProductIdAsync(product.Id))!.CodeCount);
        // In creation order the items are PC-1, PC-2 and PC-3. Skipping 1 with room for 5 leaves
        // PC-2 and PC-3.
        Assert.Equal(new[] { "PC-2", "PC-3" }, (await codes.GetItemsAsync(product.Id, 1, 5)).Select(x => x.Code));
        Assert.Empty(await codes.GetItemsAsync(Guid.NewGuid(), 0, 5));
    }

    [Fact]
    public async Task J31_business_links_find_count_and_list_in_creation_order()
    {
        var links = Get<IBusinessLinkRepository>();
        await links.InsertAsync(new BusinessLink { EntityId = "e1", BusinessId = "b1" }, autoSave: true);
        // The pause keeps the save-stamped creation times of the first two links apart, so their
        // order in the list is fixed.
        await Task.Delay(10);
        await Get<IBusinessLinkRepository>().InsertAsync(new BusinessLink { EntityId = "e2", BusinessId = "b1" }, autoSave: true);
        // Saved last but created first: the list follows creation times, stamped on save for the others.
        await Get<IBusinessLinkRepository>().InsertAsync(new BusinessLink { EntityId = "e1", BusinessId = "b2", CreationTime = new DateTime(2020, 1, 1) }, autoSave: true);

        var repository = Get<IBusinessLinkRepository>();
        Assert.Equal("b2", (await repository.FindAsync("e1", "b2")).BusinessId);
        Assert.Null(await repository.FindAsync("e2", "b2"));
        // An empty or null entity id and a null business id add no filter, so all three links
        // count. b1 alone matches two.
        Assert.Equal(3, await repository.GetCountAsync("", null!));
        Assert.Equal(2, await repository.GetCountAsync(null!, "b1"));
        // Oldest first: the b2 link with its early preset time leads, then the two b1 links follow
        // in save order.
        Assert.Equal(new[] { "b2", "b1", "b1" }, (await repository.GetListAsync(null!, null!)).Select(x => x.BusinessId));
        // Entity e1 has the b2 link and then the b1 link, so skipping one leaves b1.
        Assert.Equal(new[] { "b1" }, (await repository.GetListAsync("e1", null!, skipCount: 1)).Select(x => x.BusinessId));
    }
}
