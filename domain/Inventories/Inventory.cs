/*
 * Records one stock movement: product, In or Out direction, quantity Num, required Batch,
 * IsAccounOf flag, operator by name and id, and time, with an optional tenant.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.Inventories;

/// <summary>A stock movement record.</summary>
public class Inventory : AggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public Guid ProductId { get; set; }
    public InventoryOperate OperateType { get; set; }
    public decimal Num { get; set; }
    public string Batch { get; set; } = null!;
    public bool IsAccounOf { get; set; }
    public string? OperatorName { get; set; }
    public Guid? OperatorId { get; set; }
    public DateTime OperationTime { get; set; }
}
