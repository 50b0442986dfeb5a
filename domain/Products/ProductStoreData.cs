using System;

namespace Jalrinix.SparePartManagement.Products;

/// <summary>A product's in and out totals over the store forms of a period.</summary>
public class ProductStoreData
{
    public Guid ProductId { get; set; }
    public decimal InStoreCount { get; set; }
    public decimal OutStoreCount { get; set; }
    public decimal TotalCount { get; set; }
}
