/*
 * Tests the store check repositories for plans, jobs, forms and form items. The tests seed plans
 * and jobs tied to a room, forms holding users, items and sorted products, and items linked as
 * parent and child. They then check text, status, date and id filters, detail loading, and paging
 * of form products. They also check that the job lookup reads without tracking, and the rule for
 * which date a range compares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.StoreCheckForms;
using Jalrinix.SparePartManagement.StoreCheckJobs;
using Jalrinix.SparePartManagement.StoreChecks;
using Jalrinix.SparePartManagement.StoreRooms;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Jalrinix.SparePartManagement;

public class StoreCheckTests : SparePartManagementTestBase
{
    public StoreCheckTests(SparePartManagementFixture fixture) : base(fixture)
    {
    }

    /// <summary>
    /// One shared day anchors all the dates, so check times and form ends line up in the range
    /// test.
    /// </summary>
    private static readonly DateTime Day = new(2026, 7, 1);

    [Fact]
    public async Task J23_check_plan_search_with_items_and_rooms()
    {
        var room = await Insert(new StoreRoom { Name = "Main", Code = "M" });
        var plans = Get<IStoreCheckPlanRepository>();
        await plans.InsertAsync(new StoreCheckPlan
        {
            Name = "Monthly", Cron = "0 0 2 1 * ?", DateBegin = Day, Status = StoreCheckPlanStatus.Enabled, PlanType = StoreCheckPlanType.Periodic,
            Items = { new StoreCheckPlanItem { RoomId = room.Id } }
        }, autoSave: true);
        // Audit has Monthly only in its Description, begins a month later, and leaves status and
        // plan type unset.
        await Get<IStoreCheckPlanRepository>().InsertAsync(new StoreCheckPlan { Name = "Audit", Description = "Monthly audit", DateBegin = Day.AddMonths(1) }, autoSave: true);

        var repository = Get<IStoreCheckPlanRepository>();
        // Only the Enabled plan is returned, with its item's Room loaded by includeDetails.
        var detailed = await repository.GetListAsync(status: StoreCheckPlanStatus.Enabled, includeDetails: true);
        Assert.Equal("Main", detailed.Single().Items.Single().Room!.Name);
        // The text filter reaches Description as well as Name, so Audit is listed too, ahead of
        // Monthly.
        Assert.Equal(new[] { "Audit", "Monthly" }, (await repository.GetListAsync(filterText: "Monthly")).Select(x => x.Name));
        // Monthly is Periodic, so the one Once plan is Audit, whose plan type was left unset.
        Assert.Equal(1, await repository.GetCountAsync(planType: StoreCheckPlanType.Once));
        Assert.Equal(1, await repository.GetCountAsync(dateBeginMin: Day.AddDays(1)));
        // Both plans sit exactly on the bounds and count, so dateBeginMin and dateBeginMax are
        // inclusive.
        Assert.Equal(2, await repository.GetCountAsync(dateBeginMin: Day, dateBeginMax: Day.AddMonths(1)));
    }

    [Fact]
    public async Task J24_check_job_search_expired_uses_the_clock()
    {
        var room = await Insert(new StoreRoom { Name = "Main", Code = "M" });
        var plan = await Insert(new StoreCheckPlan { Name = "Monthly" });
        var now = DateTime.Now;
        var jobs = Get<IStoreCheckJobRepository>();
        // The past job ended an hour before now and the other ends an hour after, so expired
        // splits them with a margin on both sides of the current time.
        var past = await jobs.InsertAsync(new StoreCheckJob { PlanId = plan.Id, RoomId = room.Id, DateBegin = now.AddDays(-3), DateEnd = now.AddHours(-1) }, autoSave: true);
        await Get<IStoreCheckJobRepository>().InsertAsync(new StoreCheckJob { PlanId = plan.Id, DateBegin = now.AddDays(-1), DateEnd = now.AddHours(1), Status = StoreCheckJobStatus.Completed }, autoSave: true);

        var repository = Get<IStoreCheckJobRepository>();
        var expired = await repository.GetListAsync(expired: true, includeDetails: true);
        Assert.Equal(past.Id, expired.Single().Id);
        Assert.Equal(("Monthly", "Main"), (expired.Single().Plan!.Name, expired.Single().Room!.Name));
        Assert.Equal(1, await repository.GetCountAsync(expired: true));
        // expired false for this plan keeps only the job that is still running.
        Assert.Equal(1, await repository.GetCountAsync(expired: false, planId: plan.Id));
        Assert.Equal(1, await repository.GetCountAsync(roomId: room.Id, dateEndMax: now));
        // The completed job began a day ago, within the two-day lower bound. The past job began
        // three days ago.
        Assert.Equal(1, await repository.GetCountAsync(status: StoreCheckJobStatus.Completed, dateBeginMin: now.AddDays(-2)));
    }

    [Fact]
    public async Task J25_check_form_search_batch_products_and_job_forms()
    {
        var room = await Insert(new StoreRoom { Name = "Main", Code = "M" });
        var job = await Insert(new StoreCheckJob { DateBegin = Day, DateEnd = Day.AddDays(1) });
        var bolt = await Insert(new Product { Name = "Bolt" });
        var nut = await Insert(new Product { Name = "Nut" });
        var forms = Get<IStoreCheckFormRepository>();
        // CK-1 lists Nut at Sort 1 and Bolt at Sort 2, and the product paging reads these back.
        var form = await forms.InsertAsync(new StoreCheckForm
        {
            Batch = "CK-1", RoomId = room.Id, JobId = job.Id, UserName = "Ann",
            Users = { new StoreCheckFormUser { UserName = "Ann" } },
            Items = { new StoreCheckFormItem { ProductId = bolt.Id, BeforeNum = 3, NewNum = 3 } },
            Products = { new StoreCheckFormProduct { ProductId = nut.Id, Sort = 1 }, new StoreCheckFormProduct { ProductId = bolt.Id, Sort = 2 } }
        }, autoSave: true);
        await Get<IStoreCheckFormRepository>().InsertAsync(new StoreCheckForm { Batch = "CK-2", UserName = "Bo", Status = StoreCheckFormStatus.Completed }, autoSave: true);

        var repository = Get<IStoreCheckFormRepository>();
        // FindByBatch loads Room, Users and Items with their Product. It matches the whole batch,
        // so CK finds nothing.
        var byBatch = await repository.FindByBatch("CK-1");
        Assert.Equal(("Main", "Ann", "Bolt"), (byBatch.Room!.Name, byBatch.Users.Single().UserName, byBatch.Items.Single().Product!.Name));
        Assert.Null(await repository.FindByBatch("CK"));
        Assert.Equal(new[] { "CK-1" }, (await repository.GetListAsync(filterText: "An", jobId: job.Id)).Select(x => x.Batch));
        Assert.Equal(1, await repository.GetCountAsync(status: StoreCheckFormStatus.Completed));
        // An empty ids list yields 0, so here an empty list filters out every form rather than
        // being ignored.
        Assert.Equal(0, await repository.GetCountAsync(ids: new List<Guid>()));
        Assert.Equal(2, await repository.GetProductCountAsync(form.Id));
        // A page of one holds Nut, the Sort 1 entry, while sorting by Sort desc puts Bolt first.
        var products = await repository.GetProductsAsync(form.Id, maxResultCount: 1);
        Assert.Equal("Nut", products.Single().Product!.Name);
        Assert.Equal("Bolt", (await repository.GetProductsAsync(form.Id, "Sort desc")).First().Product!.Name);

        // The repository and the DbContext come from the same scope, so an empty ChangeTracker
        // after GetListByJobIdAsync shows that this lookup reads without tracking.
        using var scope = ServiceProvider.CreateScope();
        var ofJob = await scope.ServiceProvider.GetRequiredService<IStoreCheckFormRepository>().GetListByJobIdAsync(job.Id);
        Assert.Equal(form.Id, ofJob.Single().Id);
        Assert.Empty(scope.ServiceProvider.GetRequiredService<SparePartManagementDbContext>().ChangeTracker.Entries());
    }

    [Fact]
    public async Task J26_check_form_item_search_and_children()
    {
        var category = await Get<IProductCategoryRepository>().InsertAsync(new ProductCategory { Name = "Fasteners" }, autoSave: true);
        var bolt = await Insert(new Product { Name = "Bolt", ProductCategoryId = category.Id });
        var parent = new StoreCheckFormItem { ProductId = bolt.Id, BeforeNum = 5, NewNum = 4, CheckTime = Day.AddHours(1) };
        var form = await Get<IStoreCheckFormRepository>().InsertAsync(new StoreCheckForm { Items = { parent } }, autoSave: true);
        var items = Get<IStoreCheckFormItemRepository>();
        // The child item has no product and equal counts, and it points to the parent through
        // ParentId.
        await items.InsertAsync(new StoreCheckFormItem { FormId = form.Id, ParentId = parent.Id, BeforeNum = 2, NewNum = 2, CheckTime = Day.AddHours(2) }, autoSave: true);

        var repository = Get<IStoreCheckFormItemRepository>();
        var list = await repository.GetListAsync(formId: form.Id);
        Assert.Equal(2, list.Count);
        Assert.Equal("Bolt", list[0].Product!.Name);
        // The category filter goes through the item's product, so only the Bolt parent counts.
        Assert.Equal(1, await repository.GetCountAsync(productCategoryId: category.Id));
        // excludeChildren drops items that have a ParentId, leaving only the parent.
        Assert.Equal(1, await repository.GetCountAsync(formId: form.Id, excludeChildren: true));
        // Only the parent counts as abnormal, since its BeforeNum 5 differs from its NewNum 4,
        // while the child has 2 and 2.
        Assert.Equal(5, (await repository.GetListAsync(onlyAbnormal: true)).Single().BeforeNum);
        Assert.Equal(2, (await repository.GetChildrenAsync(parent.Id)).Single().NewNum);
    }

    [Fact]
    public async Task J26_date_range_applies_to_completed_form_end_or_to_item_check_time()
    {
        var done = await Get<IStoreCheckFormRepository>().InsertAsync(new StoreCheckForm
        {
            Status = StoreCheckFormStatus.Completed, CheckEnd = Day.AddDays(5),
            Items = { new StoreCheckFormItem { CheckTime = Day } }
        }, autoSave: true);
        await Get<IStoreCheckFormRepository>().InsertAsync(new StoreCheckForm
        {
            Status = StoreCheckFormStatus.Checking, CheckEnd = Day.AddDays(5),
            Items = { new StoreCheckFormItem { CheckTime = Day.AddDays(1) } }
        }, autoSave: true);

        var repository = Get<IStoreCheckFormItemRepository>();
        // Completed: the completed form's CheckEnd, lower bound inclusive, upper exclusive.
        Assert.Equal(done.Id, (await repository.GetListAsync(checkBegin: Day.AddDays(5), checkEnd: Day.AddDays(6), formIsCompleted: true)).Single().FormId);
        // The completed form's CheckEnd equals the exclusive upper bound, so nothing counts even
        // though its item's CheckTime lies inside the range.
        Assert.Equal(0, await repository.GetCountAsync(checkBegin: Day, checkEnd: Day.AddDays(5), formIsCompleted: true));
        // Otherwise: each item's CheckTime.
        Assert.Equal(1, await repository.GetCountAsync(checkBegin: Day, checkEnd: Day.AddDays(1)));
        // Ten ticks past the next day bring the second item inside the range.
        Assert.Equal(2, await repository.GetCountAsync(checkBegin: Day, checkEnd: Day.AddDays(1).AddTicks(10)));
        // Both forms end exactly at this lower bound, yet nothing counts. With formIsCompleted
        // false the form end plays no part, and both item CheckTimes fall before the bound.
        Assert.Equal(0, await repository.GetCountAsync(checkBegin: Day.AddDays(5), formIsCompleted: false));
    }
}
