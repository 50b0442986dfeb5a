/*
 * Exercises the supplier, factory, tag and category repositories: each test inserts rows with
 * autoSave and then checks the names, counts or codes that the queries return. The assertions pin
 * free-text search over several columns, combined substring filters, name order when no sorting is
 * given, paging, untracked reads and category codes of three characters a level.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.ProductFactories;
using Jalrinix.SparePartManagement.Suppliers;
using Jalrinix.SparePartManagement.Tags;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Jalrinix.SparePartManagement;

public class CatalogTests : SparePartManagementTestBase
{
    public CatalogTests(SparePartManagementFixture fixture) : base(fixture)
    {
    }

    [Fact]
    public async Task J1_supplier_search_filters_sorts_and_pages()
    {
        var suppliers = Get<ISupplierRepository>();
        await suppliers.InsertAsync(new Supplier { SupplierName = "Beta Parts", Tel = "555-1" }, autoSave: true);
        await suppliers.InsertAsync(new Supplier { SupplierName = "Alpha Parts", SupplierCode = "A1", Contacts = "Lee" }, autoSave: true);
        await suppliers.InsertAsync(new Supplier { SupplierName = "Gamma", SupplierAddress = "Parts Road" }, autoSave: true);

        // filterText searches more than the name: Gamma has "Parts" only in its address yet is
        // returned, and with no sorting the three come back in name order.
        Assert.Equal(new[] { "Alpha Parts", "Beta Parts", "Gamma" }, (await suppliers.GetListAsync(filterText: "Parts")).Select(x => x.SupplierName));
        Assert.Equal(3, await suppliers.GetCountAsync(filterText: "Parts"));
        // supplierName filters the name alone, so Gamma drops out; descending order puts Beta
        // Parts first and maxResultCount 1 keeps only it.
        Assert.Equal(new[] { "Beta Parts" }, (await suppliers.GetListAsync(supplierName: "Parts", sorting: "SupplierName desc", maxResultCount: 1)).Select(x => x.SupplierName));
        Assert.Equal(new[] { "Beta Parts" }, (await suppliers.GetListAsync(supplierName: "Parts", skipCount: 1)).Select(x => x.SupplierName));
        // Filters combine and match substrings: only Alpha Parts has "Parts", contacts "Lee" and a
        // code containing "A" (its code is A1).
        Assert.Equal(1, await suppliers.GetCountAsync(filterText: "Parts", contacts: "Lee", supplierCode: "A"));
        Assert.Equal(1, await suppliers.GetCountAsync(tel: "555"));
    }

    [Fact]
    public async Task J2_supplier_read_untracked()
    {
        var supplier = await Insert(new Supplier { SupplierName = "Acme" });

        // The context is registered per scope, so an empty change tracker in this fresh scope
        // after the read shows the lookup attached nothing.
        using var scope = ServiceProvider.CreateScope();
        var found = await scope.ServiceProvider.GetRequiredService<ISupplierRepository>().FindNoTrackingAsync(supplier.Id);
        Assert.Equal("Acme", found.SupplierName);
        Assert.Empty(scope.ServiceProvider.GetRequiredService<SparePartManagementDbContext>().ChangeTracker.Entries());
        // An unknown id gives null rather than an exception.
        Assert.Null(await Get<ISupplierRepository>().FindNoTrackingAsync(Guid.NewGuid()));
    }

    [Fact]
    public async Task J3_factory_search_and_untracked_read()
    {
        var factories = Get<IProductFactoryRepository>();
        var north = await factories.InsertAsync(new ProductFactory { FactoryName = "North Works", Address = "Harbour" }, autoSave: true);
        await factories.InsertAsync(new ProductFactory { FactoryName = "South Works", FactoryCode = "S" }, autoSave: true);
        await factories.InsertAsync(new ProductFactory { FactoryName = "Mill", Tel = "Works line" }, autoSave: true);

        // Mill matches "Works" only through its Tel, so filterText covers that column too.
        Assert.Equal(new[] { "Mill", "North Works", "South Works" }, (await factories.GetListAsync(filterText: "Works")).Select(x => x.FactoryName));
        // factoryName leaves Mill out; of the two Works, descending order with one result keeps
        // South Works.
        Assert.Equal(new[] { "South Works" }, (await factories.GetListAsync(factoryName: "Works", sorting: "FactoryName desc", maxResultCount: 1)).Select(x => x.FactoryName));
        // Only North Works has "Works" in its name and "Harb" in its address, Harbour.
        Assert.Equal(1, await factories.GetCountAsync(factoryName: "Works", address: "Harb"));

        using var scope = ServiceProvider.CreateScope();
        var found = await scope.ServiceProvider.GetRequiredService<IProductFactoryRepository>().FindNoTrackingAsync(north.Id);
        Assert.Equal("North Works", found!.FactoryName);
        Assert.Empty(scope.ServiceProvider.GetRequiredService<SparePartManagementDbContext>().ChangeTracker.Entries());
    }

    [Fact]
    public async Task J4_tag_search_by_usage_count_range()
    {
        var tags = Get<ITagRepository>();
        foreach (var (name, count) in new[] { ("rare", 1), ("common", 5), ("core", 9) })
        {
            await tags.InsertAsync(new Tag { Name = name, UsageCount = count }, autoSave: true);
        }

        // Both bounds are inclusive: min 5 and max 9 keep common (5) and core (9) and drop rare
        // (1).
        Assert.Equal(new[] { "common", "core" }, (await tags.GetListAsync(usageCountMin: 5, usageCountMax: 9)).Select(x => x.Name));
        // "co" matches common and core; usageCountMax 5 drops core (9), leaving one.
        Assert.Equal(1, await tags.GetCountAsync(filterText: "co", usageCountMax: 5));
        Assert.Equal(new[] { "rare" }, (await tags.GetListAsync(sorting: "UsageCount asc", maxResultCount: 1)).Select(x => x.Name));
    }

    [Fact]
    public async Task J5_category_tree_codes_have_three_characters_a_level()
    {
        var categories = Get<IProductCategoryRepository>();
        // Roots are numbered in insertion order, 001 then 002, and a child appends its own
        // three-digit number to its parent's code. Level is therefore the code length over three:
        // 001002001 has nine characters, Level 3.
        var root1 = await categories.InsertAsync(new ProductCategory { Name = "Mechanical" }, autoSave: true);
        var root2 = await categories.InsertAsync(new ProductCategory { Name = "Electrical" }, autoSave: true);
        var child1 = await categories.InsertAsync(new ProductCategory { Name = "Bolts", ParentId = root1.Id }, autoSave: true);
        var child2 = await categories.InsertAsync(new ProductCategory { Name = "Nuts", ParentId = root1.Id }, autoSave: true);
        var grandchild = await Get<IProductCategoryRepository>().InsertAsync(new ProductCategory { Name = "M6", ParentId = child2.Id }, autoSave: true);

        // Code and Level are read from the instances that InsertAsync returned, so the insert
        // fills them in on the entity itself.
        Assert.Equal(("001", 1), (root1.Code, root1.Level));
        Assert.Equal("002", root2.Code);
        Assert.Equal(("001001", 2), (child1.Code, child1.Level));
        Assert.Equal("001002", child2.Code);
        Assert.Equal(("001002001", 3), (grandchild.Code, grandchild.Level));
        // Reading back through the DbContext checks that the computed code was saved, not only set
        // in memory.
        var stored = Get<ISparePartManagementDbContext>().ProductCategories.Single(x => x.Id == grandchild.Id);
        Assert.Equal("001002001", stored.Code);
    }
}
