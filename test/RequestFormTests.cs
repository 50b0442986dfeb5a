/*
 * Exercises the request form and request form item repositories against the database set up by the
 * shared fixture. Each test seeds rows through InsertForm or the base Insert helper, and both save
 * at once. It then queries through repositories resolved from fresh scopes and checks what the
 * filters, detail loading, visibility rules, id limit, creation-day count and item navigation
 * lookups return. The base class truncates every mapped table before each test, so each count
 * covers only the rows that test inserted.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.RequestFormItems;
using Jalrinix.SparePartManagement.RequestForms;
using Jalrinix.SparePartManagement.StoreRoomAreas;
using Jalrinix.SparePartManagement.StoreRooms;
using Xunit;

namespace Jalrinix.SparePartManagement;

public class RequestFormTests : SparePartManagementTestBase
{
    public RequestFormTests(SparePartManagementFixture fixture) : base(fixture)
    {
    }

    /// <summary>
    /// Each access resolves the repository from a new scope, so a read never sees entities tracked
    /// by an earlier insert and has to load from the database.
    /// </summary>
    private IRequestFormRepository Forms => Get<IRequestFormRepository>();

    /// <summary>
    /// Items are added to the form before the save, so they are stored in the same insert as the
    /// form.
    /// </summary>
    private Task<RequestForm> InsertForm(string title, RequestFormState state = RequestFormState.已提交, Guid? creatorId = null, RequestFormBusinessType businessType = RequestFormBusinessType.Normal, params RequestFormItem[] items)
    {
        var form = new RequestForm { Title = title, State = state, CreatorId = creatorId, BusinessType = businessType };
        foreach (var item in items)
        {
            form.Items.Add(item);
        }
        return Forms.InsertAsync(form, autoSave: true);
    }

    [Fact]
    public async Task J16_request_form_search_with_details()
    {
        var product = await Insert(new Product { Name = "Bolt" });
        var from = await Insert(new StoreRoom { Name = "Main", Code = "M" });
        var to = await Insert(new StoreRoom { Name = "Van", Code = "V" });
        var shelf = await Insert(new StoreRoomArea { RoomId = to.Id, AreaName = "Shelf" });
        // This form is built by hand because it needs a Code and an attachment, which InsertForm
        // does not set.
        var form = new RequestForm { Title = "Pump repair", Code = "RQ-1", State = RequestFormState.已提交 };
        form.Items.Add(new RequestFormItem { ProductId = product.Id, Num = 2, RoomId = from.Id, ToRoomId = to.Id, ToShelfId = shelf.Id });
        form.Attachments.Add(new RequestFormAttachment { FileToken = "f1", FileName = "photo.jpg" });
        await Forms.InsertAsync(form, autoSave: true);
        // This form matches the title Pump but not the text RQ, so the RQ search finds one form
        // and the Pump title count finds 2.
        await InsertForm("Pump check");

        // The title Pump repair holds no RQ, so the match comes through Code RQ-1. includeDetails
        // loads the item navigations and the attachments; without it, Items comes back empty.
        var list = await Forms.GetListAsync(filterText: "RQ", includeDetails: true);
        var item = list.Single().Items.Single();
        Assert.Equal(("Bolt", "Main", "Van", "Shelf"), (item.Product!.Name, item.Room!.Name, item.ToRoom!.Name, item.ToRoomArea!.AreaName));
        Assert.Equal("photo.jpg", list.Single().Attachments.Single().FileName);
        Assert.Empty((await Forms.GetListAsync(filterText: "RQ")).Single().Items);
        Assert.Equal(2, await Forms.GetCountAsync(title: "Pump"));
        Assert.Equal(new[] { "Pump repair" }, (await Forms.GetListAsync(roomId: from.Id)).Select(x => x.Title));
        Assert.Equal(new[] { "Pump repair" }, (await Forms.GetListAsync(toRoomId: to.Id)).Select(x => x.Title));
        // The item's source room is from and its target is to, so a zero here shows that roomId
        // compares only the source room.
        Assert.Equal(0, await Forms.GetCountAsync(roomId: to.Id));
        Assert.Equal(new[] { "Pump repair" }, (await Forms.GetListAsync(ids: new[] { form.Id })).Select(x => x.Title));
    }

    [Fact]
    public async Task J16_unsubmitted_forms_are_seen_only_by_their_creator()
    {
        var creator = Guid.NewGuid();
        await InsertForm("Draft", RequestFormState.未提交, creator);
        await InsertForm("Sent", RequestFormState.已提交, creator);

        // With no userId, only the RequestFormState.已提交 form is listed. The creator's id also
        // brings in the RequestFormState.未提交 draft, giving 2. Any other user id sees only Sent.
        Assert.Equal(new[] { "Sent" }, (await Forms.GetListAsync()).Select(x => x.Title));
        Assert.Equal(2, await Forms.GetCountAsync(userId: creator));
        Assert.Equal(new[] { "Sent" }, (await Forms.GetListAsync(userId: Guid.NewGuid())).Select(x => x.Title));
    }

    [Fact]
    public async Task J16_business_type_filter_and_the_ids_limit()
    {
        await InsertForm("Normal");
        await InsertForm("Repair", businessType: RequestFormBusinessType.Repair);
        // Nine is not a declared member of RequestFormBusinessType.
        await InsertForm("Unknown", businessType: (RequestFormBusinessType)9);

        // Without a business type only forms of a defined type come back.
        Assert.Equal(new[] { "Normal", "Repair" }, (await Forms.GetListAsync(sorting: "Title")).Select(x => x.Title));
        Assert.Equal(new[] { "Repair" }, (await Forms.GetListAsync(businessType: RequestFormBusinessType.Repair)).Select(x => x.Title));

        // With 1001 ids, both the list and the count throw ArgumentException. The first 1000 are
        // accepted and count 0 because none of the random ids exist, so 1000 is the largest list
        // that is accepted.
        var ids = Enumerable.Range(0, 1001).Select(_ => Guid.NewGuid()).ToArray();
        await Assert.ThrowsAsync<ArgumentException>(() => Forms.GetListAsync(ids: ids));
        await Assert.ThrowsAsync<ArgumentException>(() => Forms.GetCountAsync(ids: ids));
        Assert.Equal(0, await Forms.GetCountAsync(ids: ids.Take(1000).ToArray()));
    }

    [Fact]
    public async Task J17_request_forms_created_on_a_day()
    {
        var day = new DateTime(2026, 5, 20);
        foreach (var time in new[] { day.AddHours(9), day.AddHours(23.9), day.AddDays(1), day.AddDays(1).AddMinutes(1), day.AddMinutes(-1) })
        {
            await Forms.InsertAsync(new RequestForm { Title = "Form", State = RequestFormState.已提交, CreationTime = time }, autoSave: true);
        }
        // CreationTime is stamped on save when the caller leaves it unset.
        await InsertForm("Today");

        // Any time of the day selects the whole day. Passing 14:30 counts the two forms from 09:00
        // and 23:54 (23.9 hours), and leaves out the row at the next midnight, so the end of the
        // day is exclusive.
        Assert.Equal(2, await Forms.GetCountByCreationTimeAsync(day.AddHours(14.5)));
        Assert.Equal(1, await Forms.GetCountByCreationTimeAsync(DateTime.Now));
    }

    [Fact]
    public async Task J18_request_form_item_search_with_product()
    {
        var bolt = await Insert(new Product { Name = "Bolt" });
        var form = await InsertForm("Form", items: new[]
        {
            new RequestFormItem { ProductId = bolt.Id, Num = 5, Remark = "urgent" },
            new RequestFormItem { Num = 2, Remark = "no product" }
        });
        var items = Get<IRequestFormItemRepository>();

        // Both items come back, and the one without a product is paired with a null Product
        // instead of being dropped. The assertion expects the Num 2 item first.
        var list = await items.GetListWithNavigationPropertiesAsync(requestFormId: form.Id);
        Assert.Equal(new[] { 2m, 5m }, list.Select(x => x.RequestFormItem.Num));
        Assert.Null(list[0].Product);
        Assert.Equal("Bolt", list[1].Product!.Name);
        Assert.Equal(new[] { 5m }, (await items.GetListWithNavigationPropertiesAsync(productId: bolt.Id)).Select(x => x.RequestFormItem.Num));
        Assert.Equal(1, await items.GetCountAsync(productId: bolt.Id));
        // Nums 2 and 5 sit exactly on the bounds and both count, so numMin and numMax are
        // inclusive.
        Assert.Equal(2, await items.GetCountAsync(numMin: 2, numMax: 5));
        Assert.Equal(new[] { "urgent" }, (await items.GetListAsync(filterText: "urg")).Select(x => x.Remark));
        Assert.Equal(new[] { 5m, 2m }, (await items.GetListAsync(sorting: "Num desc")).Select(x => x.Num));

        var single = await items.GetWithNavigationPropertiesAsync(list[1].RequestFormItem.Id);
        Assert.Equal(("Bolt", 5m), (single.Product!.Name, single.RequestFormItem.Num));
        Assert.Null(await items.GetWithNavigationPropertiesAsync(Guid.NewGuid()));
    }
}
