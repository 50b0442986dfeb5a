using System;
using System.Linq;

namespace Jalrinix.SparePartManagement.Products;

/// <summary>A product with what the store forms of a period moved in and out of stock.</summary>
public class ProductWithForms : ProductWithNavigationProperties
{
    public ProductWithForms()
    {
    }

    public ProductWithForms(ProductWithNavigationProperties source)
    {
        Product = source.Product;
        Supplier = source.Supplier;
        ProductCategory = source.ProductCategory;
        ProductFactory = source.ProductFactory;
        Stock = source.Stock;
        StockWithRooms = source.StockWithRooms;
    }

    public bool ShowAll { get; set; }
    public DateTime? Begin { get; set; }
    public DateTime? End { get; set; }
    public Guid? RoomId { get; set; }
    public Guid? RoomAreaId { get; set; }
    public decimal? InStoreCount { get; set; }
    public decimal? OutStoreCount { get; set; }
    public decimal? TotalCount { get; set; }

    /// <summary>True when the sorting names one of the count fields, e.g. "InStoreCount desc".</summary>
    public static bool IsCountFieldSorting(string? sorting)
    {
        var field = sorting?.Trim().Split(' ')[0];
        return new[] { nameof(InStoreCount), nameof(OutStoreCount), nameof(TotalCount) }
            .Contains(field, StringComparer.OrdinalIgnoreCase);
    }
}
