/*
 * Integration tests for the store form repository, run against the fixture passed to the shared
 * test base. Each test seeds products, rooms and forms through the base class's Insert and the
 * local InsertForm helper. It then checks the repository's filtering, counting, ordering and
 * detail loading. Forms are saved with autoSave, so the queries that follow can see them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.StoreForms;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Xunit;

namespace Jalrinix.SparePartManagement;

public class StoreFormTests : SparePartManagementTestBase
{
    public StoreFormTests(SparePartManagementFixture fixture) : base(fixture)
    {
    }

    /// <summary>
    /// Fixed base time that tests offset by whole days, so time-range filters have known bounds.
    /// </summary>
    private static readonly DateTime Day = new(2026, 6, 1, 9, 0, 0);

    /// <summary>
    /// The Title is set to the enum name, so the title and text-filter assertions can tell forms
    /// apart by type. Items are added before the insert so they are saved together with the form.
    /// </summary>
    private Task<StoreForm> InsertForm(StoreFormType type, DateTime time, params StoreFormItem[] items)
    {
        var form = new StoreForm { Title = type.ToString(), FormType = type, OperationTime = time };
        foreach (var item in items)
        {
            form.Items.Add(item);
        }
        return Get<IStoreFormRepository>().InsertAsync(form, autoSave: true);
    }

    [Fact]
    public async Task J21_store_form_search_by_type_room_and_asset_code_with_details()
    {
        var product = await Insert(new Product { Name = "Bolt" });
        var room = await Insert(new StoreRoom { Name = "Main", Code = "M" });
        var shelf = await Insert(new StoreRoomArea { RoomId = room.Id, AreaName = "Shelf" });
        var sku = await Insert(new ProductSku { ProductId = product.Id, RoomId = room.Id, Num = 1 });
        var purchase = await InsertForm(StoreFormType.PurchaseIn, Day, new StoreFormItem
        {
            ProductId = product.Id, Num = 5, RoomId = room.Id, ShelfId = shelf.Id, ProductSkuId = sku.Id, AssetCodes = "AS-7,AS-8"
        });
        await InsertForm(StoreFormType.SaleOut, Day.AddDays(1), new StoreFormItem { ProductId = product.Id, Num = 1 });
        // This form has no items, so it can match type filters but not room or asset filters.
        await InsertForm(StoreFormType.TransferIn, Day.AddDays(2));

        var forms = Get<IStoreFormRepository>();
        // Only the purchase form lists "AS-8" among its asset codes, so Single expects exactly one
        // match. includeDetails is needed for the navigation properties read below.
        var detailed = (await forms.GetListAsync(assetCode: "AS-8", includeDetails: true)).Single();
        var item = detailed.Items.Single();
        Assert.Equal(("Bolt", "Main", "Shelf", 1m), (item.Product!.Name, item.Room!.Name, item.RoomArea!.AreaName, item.ProductSku!.Num));
        // The expected order puts TransferIn, inserted last, ahead of PurchaseIn.
        Assert.Equal(new[] { "TransferIn", "PurchaseIn" }, (await forms.GetListAsync(formType: new[] { StoreFormType.PurchaseIn, StoreFormType.TransferIn })).Select(x => x.Title));
        // An empty type array still counts all three forms, so it acts as no type filter.
        Assert.Equal(3, await forms.GetCountAsync(formType: Array.Empty<StoreFormType>()));
        Assert.Equal(new[] { purchase.Id }, (await forms.GetListAsync(roomId: room.Id)).Select(x => x.Id));
        // Forms at Day and Day+1 are both counted, so both bounds are inclusive here.
        Assert.Equal(2, await forms.GetCountAsync(operationTimeMin: Day, operationTimeMax: Day.AddDays(1)));
        // "Sale" matches only the SaleOut title.
        Assert.Equal(1, await forms.GetCountAsync(filterText: "Sale"));
        Assert.Equal(0, await forms.GetCountAsync(assetCode: "AS-9"));
    }

    [Fact]
    public async Task J22_store_forms_of_a_product_with_snapshots()
    {
        var bolt = await Insert(new Product { Name = "Bolt" });
        var nut = await Insert(new Product { Name = "Nut" });
        var room = await Insert(new StoreRoom { Name = "Main", Code = "M" });
        var first = await InsertForm(StoreFormType.PurchaseIn, Day, new StoreFormItem { ProductId = bolt.Id, Num = 5, RoomId = room.Id });
        var second = await InsertForm(StoreFormType.SaleOut, Day.AddDays(1), new StoreFormItem { ProductId = bolt.Id, Num = 1 }, new StoreFormItem { ProductId = nut.Id, Num = 2 });
        await InsertForm(StoreFormType.SaleOut, Day.AddDays(2), new StoreFormItem { ProductId = nut.Id, Num = 2 });
        var snapshots = Get<IStoreFormProductSnapshootRespository>();
        // The second form gets three snapshots: one for bolt, one for nut and one with no product.
        await snapshots.InsertAsync(new StoreFormProductSnapshoot { FormId = second.Id, ProductId = bolt.Id }, autoSave: true);
        await Get<IStoreFormProductSnapshootRespository>().InsertAsync(new StoreFormProductSnapshoot { FormId = second.Id, ProductId = nut.Id }, autoSave: true);
        await Get<IStoreFormProductSnapshootRespository>().InsertAsync(new StoreFormProductSnapshoot { FormId = second.Id }, autoSave: true);

        var forms = Get<IStoreFormRepository>();
        // Bolt is on the forms at Day and Day+1, both in range, and descending time puts the
        // second form first.
        var ofBolt = await forms.GetListByProductAsync(bolt.Id, Day, Day.AddDays(1), sorting: "OperationTime desc");
        Assert.Equal(new[] { second.Id, first.Id }, ofBolt.Select(x => x.Form.Id));
        // Only the bolt snapshot comes back with the second form, not the nut one or the one
        // without a product.
        Assert.Equal(bolt.Id, ofBolt[0].Snapshoots.Single().ProductId);
        Assert.Empty(ofBolt[1].Snapshoots);
        Assert.Equal(2, await forms.GetCountByProductAsync(bolt.Id, null, null));
        // Only the first form's item names the room.
        Assert.Equal(1, await forms.GetCountByProductAsync(bolt.Id, null, null, roomId: room.Id));
        // Nut is on the forms at Day+1 and Day+2, both inside the range.
        Assert.Equal(2, await forms.GetCountByProductAsync(nut.Id, Day.AddDays(1), Day.AddDays(2)));

        // A null product matches every form, with all of its snapshots.
        var all = await forms.GetListByProductAsync(null, null, null, includeDetails: true);
        Assert.Equal(3, all.Count);
        Assert.Equal(3, all.Single(x => x.Form.Id == second.Id).Snapshoots.Count);
        // includeDetails loads both items of the second form.
        Assert.Equal(2, all.Single(x => x.Form.Id == second.Id).Form.Items.Count);
    }

    [Fact]
    public async Task J22_room_is_in_use_once_a_form_item_names_it()
    {
        var product = await Insert(new Product { Name = "Bolt" });
        var room = await Insert(new StoreRoom { Name = "Main", Code = "M" });
        var forms = Get<IStoreFormRepository>();
        // No form item names the room yet.
        Assert.False(await forms.HasRoomIdAsync(room.Id));

        await InsertForm(StoreFormType.PurchaseIn, Day, new StoreFormItem { ProductId = product.Id, Num = 1, RoomId = room.Id });
        // A freshly resolved repository sees the saved item's room.
        Assert.True(await Get<IStoreFormRepository>().HasRoomIdAsync(room.Id));
    }
}
