/*
 * Holds a supplier's required name and optional code, address, contacts and phone, per tenant when
 * TenantId is set.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.Suppliers;

public class Supplier : AggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public string SupplierName { get; set; } = null!;
    public string? SupplierCode { get; set; }
    public string? SupplierAddress { get; set; }
    public string? Contacts { get; set; }
    public string? Tel { get; set; }
}
