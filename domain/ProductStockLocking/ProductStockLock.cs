using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.ProductStockLocking;

/// <summary>Stock of a product reserved for a request form.</summary>
public class ProductStockLock : AggregateRoot<Guid>
{
    public Guid ProductId { get; set; }
    public Guid RequestFormId { get; set; }
    public decimal Quantity { get; set; }
}
