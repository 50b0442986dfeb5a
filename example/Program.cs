// A short host: an ABP application whose startup module depends on the spare-part EF Core module
// and picks Npgsql. It creates the schema, stores a supplier, a product, a room and two SKUs
// through the repositories, and prints the products with their stock per room.
using System;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.Products;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.StoreRooms;
using Jalrinix.SparePartManagement.Suppliers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Jalrinix.SparePartManagement;

/// <summary>
/// Depending on the spare-part EF Core module brings in its context and repositories; this module
/// only picks the provider.
/// </summary>
[DependsOn(typeof(SparePartManagementEntityFrameworkCoreModule))]
public class ExampleModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Each context configuration uses Npgsql with the connection string that ABP resolves for
        // it, read from configuration under the base path set below.
        Configure<AbpDbContextOptions>(options => options.Configure(c => c.DbContextOptions.UseNpgsql(c.ConnectionString)));
    }
}

public static class Program
{
    public static async Task Main()
    {
        // Must run before Npgsql is first used; it restores the legacy timestamp mapping, so
        // DateTime values of any kind can be written.
        AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        using var application = await AbpApplicationFactory.CreateAsync<ExampleModule>(options =>
            options.Configuration.BasePath = AppContext.BaseDirectory);
        await application.InitializeAsync();
        using var scope = application.ServiceProvider.CreateScope();
        var services = scope.ServiceProvider;
        // Creates the database and its schema only if the database does not exist yet; no
        // migrations are run.
        await services.GetRequiredService<SparePartManagementDbContext>().Database.EnsureCreatedAsync();

        // autoSave: true writes each insert at once, so each row is stored before the next entity
        // refers to it.
        var supplier = await services.GetRequiredService<ISupplierRepository>().InsertAsync(new Supplier { SupplierName = "Acme Fasteners" }, autoSave: true);
        var room = await services.GetRequiredService<IStoreRoomRepository>().InsertAsync(new StoreRoom { Name = "Main store", Code = "MS" }, autoSave: true);
        var products = services.GetRequiredService<IProductRepository>();
        var product = await products.InsertAsync(new Product { Name = "Hex bolt M8", SupplierId = supplier.Id }, autoSave: true);
        var skus = services.GetRequiredService<IProductSkuRepository>();
        await skus.InsertAsync(new ProductSku { ProductId = product.Id, RoomId = room.Id, Num = 40 }, autoSave: true);
        // A second SKU of the same product in the same room, so the room's stock line covers two
        // SKUs, 40 and 25.
        await skus.InsertAsync(new ProductSku { ProductId = product.Id, RoomId = room.Id, Num = 25 }, autoSave: true);

        foreach (var item in await products.GetListWithNavigationPropertiesAsync())
        {
            Console.WriteLine($"{item.Product.Name} (supplier: {item.Supplier?.SupplierName ?? "-"})");
            // Keeps only entries with no RoomAreaId, which prints room-level lines and skips any
            // per-area ones.
            foreach (var stock in item.StockWithRooms.Where(s => s.RoomAreaId == null))
            {
                Console.WriteLine($"  {stock.Room?.Name}: {stock.TotalQuantity}");
            }
        }
        // Shuts down while the scope and application are still alive; the using declarations
        // dispose them afterwards.
        await application.ShutdownAsync();
    }
}
