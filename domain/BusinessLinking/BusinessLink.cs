using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.BusinessLinking;

/// <summary>Links a record (EntityId) to a business item (BusinessId).</summary>
public class BusinessLink : CreationAuditedAggregateRoot<Guid>
{
    public string? EntityId { get; set; }
    public string? BusinessId { get; set; }
}
