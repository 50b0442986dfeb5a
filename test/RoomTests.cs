/*
 * Covers store rooms with their administrators, the room area tree with its generated codes and
 * category links, store boxes with suggestions, and room stock rows at four levels. Rows go in
 * through the base helpers or the repositories. Each read uses a newly resolved repository. Every
 * expected value follows from the seeded names, codes and quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.RoomStocks;
using Jalrinix.SparePartManagement.StoreBoxes;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Jalrinix.SparePartManagement;

public class RoomTests : SparePartManagementTestBase
{
    public RoomTests(SparePartManagementFixture fixture) : base(fixture)
    {
    }

    [Fact]
    public async Task J6_room_search_loads_administrators()
    {
        var rooms = Get<IStoreRoomRepository>();
        await rooms.InsertAsync(new StoreRoom
        {
            Name = "Main store", Code = "M", IsEnabled = true, MaxLimit = "500",
            Administrators = { new StoreRoomAdministrator { UserId = Guid.NewGuid(), AdminName = "Ann" }, new StoreRoomAdministrator { UserId = Guid.NewGuid(), AdminName = "Bo" } }
        }, autoSave: true);
        await rooms.InsertAsync(new StoreRoom { Name = "Van store", Code = "V", IsEnabled = false }, autoSave: true);

        // The plain list call already carries the two administrators of Main store.
        var list = await Get<IStoreRoomRepository>().GetListAsync(filterText: "store");
        Assert.Equal(new[] { "Main store", "Van store" }, list.Select(x => x.Name));
        Assert.Equal(2, list[0].Administrators.Count);
        // A maxLimit of 50 still matches the room whose MaxLimit is 500, so this filter is not an
        // exact comparison. Van store drops out on isEnabled.
        Assert.Equal(new[] { "Main store" }, (await Get<IStoreRoomRepository>().GetListAsync(isEnabled: true, maxLimit: "50")).Select(x => x.Name));
        Assert.Equal(1, await Get<IStoreRoomRepository>().GetCountAsync(name: "store", isEnabled: false));
    }

    [Fact]
    public async Task J7_room_area_tree_codes_search_and_details()
    {
        var room = await Insert(new StoreRoom { Name = "Main", Code = "M" });
        var other = await Insert(new StoreRoom { Name = "Other", Code = "O" });
        var bolts = await Get<IProductCategoryRepository>().InsertAsync(new ProductCategory { Name = "Bolts" }, autoSave: true);
        var nuts = await Get<IProductCategoryRepository>().InsertAsync(new ProductCategory { Name = "Nuts" }, autoSave: true);
        var areas = Get<IStoreRoomAreaRepository>();
        var rack = await areas.InsertAsync(new StoreRoomArea { RoomId = room.Id, AreaName = "Rack", Spell = "rk" }, autoSave: true);
        var shelf1 = await Get<IStoreRoomAreaRepository>().InsertAsync(new StoreRoomArea
        {
            RoomId = room.Id, AreaName = "Shelf 1", ParentId = rack.Id,
            ProductCategories = { new RoomAreaProductCategory { ProductCategoryId = bolts.Id } }
        }, autoSave: true);
        var shelf2 = await Get<IStoreRoomAreaRepository>().InsertAsync(new StoreRoomArea { RoomId = room.Id, AreaName = "Shelf 2", ParentId = rack.Id }, autoSave: true);
        var bin = await Get<IStoreRoomAreaRepository>().InsertAsync(new StoreRoomArea { RoomId = room.Id, AreaName = "Bin", ParentId = shelf2.Id }, autoSave: true);
        await Get<IStoreRoomAreaRepository>().InsertAsync(new StoreRoomArea { RoomId = other.Id, AreaName = "Shelf X" }, autoSave: true);

        // Code and Level are filled in on insert. Each level adds three digits counted within its
        // parent: Rack gets 001, its children get 001001 and 001002, and Bin under Shelf 2 gets
        // 001002001 at Level 3.
        Assert.Equal(new[] { "001", "001001", "001002", "001002001" }, new[] { rack, shelf1, shelf2, bin }.Select(x => x.Code));
        Assert.Equal(3, bin.Level);

        var repository = Get<IStoreRoomAreaRepository>();
        // parentId selects direct children only, so Bin, a grandchild of Rack, is not listed.
        Assert.Equal(new[] { "Shelf 1", "Shelf 2" }, (await repository.GetListAsync(roomId: room.Id, parentId: rack.Id)).Select(x => x.AreaName));
        // An area matches if it links to any of the listed categories. Nuts links to no area, so
        // only Shelf 1 comes back.
        Assert.Equal(new[] { "Shelf 1" }, (await repository.GetListAsync(categoryIds: new List<Guid> { bolts.Id, nuts.Id })).Select(x => x.AreaName));
        // An empty categoryIds list adds no filter, so all four areas of the room count.
        Assert.Equal(4, await repository.GetCountAsync(roomId: room.Id, categoryIds: new List<Guid>()));
        // areaName matches part of the name and ignores rooms, so it counts Shelf 1, Shelf 2 and
        // Shelf X.
        Assert.Equal(3, await repository.GetCountAsync(areaName: "Shelf"));
        // filterText reaches Spell, since the name Rack does not contain rk.
        Assert.Equal(1, await repository.GetCountAsync(filterText: "rk"));

        // WithDetailsAsync gives a query that includes Children and, as Shelf 1 shows,
        // ProductCategories with their ProductCategory.
        var withDetails = await (await Get<IStoreRoomAreaRepository>().WithDetailsAsync()).SingleAsync(x => x.Id == rack.Id);
        Assert.Equal(2, withDetails.Children.Count);
        var shelf1Details = await (await Get<IStoreRoomAreaRepository>().WithDetailsAsync()).SingleAsync(x => x.Id == shelf1.Id);
        Assert.Equal("Bolts", shelf1Details.ProductCategories.Single().ProductCategory!.Name);
    }

    [Fact]
    public async Task J27_store_box_by_code_and_with_suggests()
    {
        var productId = Guid.NewGuid();
        var box = await Get<IStoreBoxRepository>().InsertAsync(new StoreBox { Code = "BX-1", Suggests = { new StoreBoxSuggest { ProductId = productId } } }, autoSave: true);

        // FindByCodeAsync leaves Suggests unloaded and matches the whole code, so BX finds
        // nothing. WithDetailsAsync loads the suggestion.
        var found = await Get<IStoreBoxRepository>().FindByCodeAsync("BX-1");
        Assert.Equal(box.Id, found.Id);
        Assert.Empty(found.Suggests);
        Assert.Null(await Get<IStoreBoxRepository>().FindByCodeAsync("BX"));
        var detailed = await (await Get<IStoreBoxRepository>().WithDetailsAsync()).SingleAsync(x => x.Code == "BX-1");
        Assert.Equal(productId, detailed.Suggests.Single().ProductId);
    }

    [Fact]
    public async Task J32_room_stock_levels_each_find_matches_its_own_level()
    {
        var roomId = Guid.NewGuid();
        var areaId = Guid.NewGuid();
        var productId = Guid.NewGuid();
        var otherRoomId = Guid.NewGuid();
        var room = await Insert(new StoreRoom { Id = roomId, Name = "Main", Code = "M" });
        await Insert(new StoreRoom { Id = otherRoomId, Name = "Other", Code = "O" });
        var repository = Get<IRoomStockRepository>();
        // Each row fills a different set of RoomAreaId and ProductId. This gives one room four
        // stock levels, plus a room-level row for a second room.
        await repository.InsertAsync(new RoomStock { RoomId = roomId, TotalQuantity = 10 }, autoSave: true);
        await repository.InsertAsync(new RoomStock { RoomId = roomId, RoomAreaId = areaId, TotalQuantity = 7 }, autoSave: true);
        await repository.InsertAsync(new RoomStock { RoomId = roomId, ProductId = productId, TotalQuantity = 4 }, autoSave: true);
        await repository.InsertAsync(new RoomStock { RoomId = roomId, RoomAreaId = areaId, ProductId = productId, TotalQuantity = 3 }, autoSave: true);
        await repository.InsertAsync(new RoomStock { RoomId = otherRoomId, TotalQuantity = 5 }, autoSave: true);

        var stocks = Get<IRoomStockRepository>();
        // Each find returns only the row of its own level, so the room-level find skips the area
        // and product rows that share the room id.
        Assert.Equal(10, (await stocks.FindRoomStockAsync(room.Id)).TotalQuantity);
        Assert.Equal(7, (await stocks.FindRoomAreaStockAsync(roomId, areaId)).TotalQuantity);
        Assert.Equal(4, (await stocks.FindRoomProductStockAsync(roomId, productId)).TotalQuantity);
        Assert.Equal(3, (await stocks.FindRoomAreaProductStockAsync(roomId, areaId, productId)).TotalQuantity);
        // The room id is part of the match, so the same area id under another room finds nothing.
        Assert.Null(await stocks.FindRoomAreaStockAsync(otherRoomId, areaId));
        Assert.Equal(4, (await stocks.GetListAsync(roomId)).Count);
        // roomAreaId narrows the room's four rows to its two area rows. They are sorted here
        // because their order is not asserted.
        Assert.Equal(new[] { 3m, 7m }, (await stocks.GetListAsync(roomId, roomAreaId: areaId)).Select(x => x.TotalQuantity).OrderBy(x => x));
        // The total adds only room-level rows across rooms, 10 plus 5. It leaves out the area and
        // product rows, which would bring it to 29.
        Assert.Equal(15, await stocks.GetStockForAllRoomAsync());
    }
}
