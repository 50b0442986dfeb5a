/*
 * Holds one product's total, available and locked quantities as separate decimals, with Product as
 * the navigation for ProductId.
 */
using System;
using Jalrinix.SparePartManagement.Products;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.ProductStocks;

public class ProductStock : AggregateRoot<Guid>
{
    public Guid ProductId { get; set; }
    public Product? Product { get; set; }
    public decimal TotalQuantity { get; set; }
    public decimal AvailableQuantity { get; set; }
    public decimal LockedQuantity { get; set; }
}
