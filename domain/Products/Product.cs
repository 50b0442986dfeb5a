/*
 * Models a product aggregate: descriptive fields, price and stock limits, warranty, scanning
 * flags, and links by id to supplier, category, factory, current room and an optional parent
 * product. QrCodes and CurrentStocks start as empty lists.
 */
using System;
using System.Collections.Generic;
using Jalrinix.SparePartManagement.ProductSkus;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.Products;

public class Product : AggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public string Name { get; set; } = null!;
    public string? Specification { get; set; }
    public string? Remark { get; set; }
    public decimal? Price { get; set; }
    public decimal? MinStock { get; set; }
    public decimal? MaxStock { get; set; }
    public string? QrCode { get; set; }
    public decimal? SingleLimit { get; set; }
    public string? Unit { get; set; }
    public int? Warranty { get; set; }
    public WarrantyTypes? WarrantyType { get; set; }
    public bool IsMustReturned { get; set; }
    public bool IsSupportScanning { get; set; }
    public string? ProductCode { get; set; }
    public string? Images { get; set; }
    public decimal CurrentStock { get; set; }
    public decimal? MinStockOfUnit { get; set; }
    public Guid? SupplierId { get; set; }
    public Guid? ProductCategoryId { get; set; }
    public Guid? ProductFactoryId { get; set; }
    public Guid? CurrentRoomId { get; set; }
    public Guid? ParentId { get; set; }
    /// <summary>
    /// Its private setter keeps changes inside the class.
    /// </summary>
    public int ChildCount { get; private set; }
    public ICollection<ProductQrCode> QrCodes { get; set; } = new List<ProductQrCode>();

    /// <summary>The product's SKU rows, the inverse of ProductSku.Product.</summary>
    public ICollection<ProductSku> CurrentStocks { get; set; } = new List<ProductSku>();

    /// <summary>
    /// Raises ChildCount by one, e.g. from 2 to 3; nothing in this class lowers it.
    /// </summary>
    public void IncreaseChildCount()
    {
        ChildCount++;
    }
}
