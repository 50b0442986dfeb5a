/*
 * One code string tied to a ProductCode by ProductCodeId, with creation audit fields.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.ProductCoding;

public class ProductCodeItem : CreationAuditedEntity<Guid>
{
    public Guid ProductCodeId { get; set; }
    public string Code { get; set; } = null!;
}
