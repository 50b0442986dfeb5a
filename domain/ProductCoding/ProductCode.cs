/*
 * Groups the item codes of one product by ProductId, with a stored CodeCount and an Items list
 * that starts empty.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.ProductCoding;

/// <summary>The one-code-per-item codes of a product.</summary>
public class ProductCode : AggregateRoot<Guid>
{
    public Guid ProductId { get; set; }
    public int CodeCount { get; set; }
    public ICollection<ProductCodeItem> Items { get; set; } = new List<ProductCodeItem>();
}
