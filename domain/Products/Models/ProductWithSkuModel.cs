using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.ProductFactories;
using Jalrinix.SparePartManagement.ProductSkus;
using Jalrinix.SparePartManagement.ProductStocks;
using Jalrinix.SparePartManagement.Suppliers;

namespace Jalrinix.SparePartManagement.Products.Models;

/// <summary>One row per SKU of a product (a product without SKU once, with ProductSku null).</summary>
public class ProductWithSkuModel
{
    public Product Product { get; set; } = null!;
    public Supplier? Supplier { get; set; }
    public ProductCategory? ProductCategory { get; set; }
    public ProductFactory? ProductFactory { get; set; }
    public ProductStock? Stock { get; set; }
    public ProductSku? ProductSku { get; set; }
}
