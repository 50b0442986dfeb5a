using System.Collections.Generic;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.ProductFactories;
using Jalrinix.SparePartManagement.ProductStocks;
using Jalrinix.SparePartManagement.Suppliers;

namespace Jalrinix.SparePartManagement.Products;

public class ProductWithNavigationProperties
{
    public Product Product { get; set; } = null!;
    public Supplier? Supplier { get; set; }
    public ProductCategory? ProductCategory { get; set; }
    public ProductFactory? ProductFactory { get; set; }
    public ProductStock? Stock { get; set; }

    /// <summary>A total row per room, then a row per shelf of that room (RoomAreaId set).</summary>
    public List<ProductStockWithRoom> StockWithRooms { get; set; } = new();
}
