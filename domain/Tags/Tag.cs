/*
 * Holds a tag's name and integer usage count, per tenant.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.Tags;

public class Tag : AggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public string Name { get; set; } = null!;
    public int UsageCount { get; set; }
}
