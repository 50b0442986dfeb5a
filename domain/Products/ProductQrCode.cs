/*
 * One QR code string attached to a product through ProductId.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.Products;

public class ProductQrCode : Entity<Guid>
{
    public Guid ProductId { get; set; }
    public string QrCode { get; set; } = null!;
}
