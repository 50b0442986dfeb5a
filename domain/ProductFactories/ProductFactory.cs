/*
 * A manufacturer record: FactoryName is the only required text, while code, address, contacts and
 * Tel are optional, with an optional tenant.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.ProductFactories;

public class ProductFactory : AggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public string FactoryName { get; set; } = null!;
    public string? FactoryCode { get; set; }
    public string? Address { get; set; }
    public string? Contacts { get; set; }
    public string? Tel { get; set; }
}
