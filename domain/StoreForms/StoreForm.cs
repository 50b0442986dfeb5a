/*
 * Holds a stock movement form's header (type, batch, operator, time, owning unit, return flags and
 * device) and owns its item lines and images, each pointing back through FormId.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreForms;

/// <summary>A form that moves stock in or out of rooms.</summary>
public class StoreForm : CreationAuditedAggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public string? Title { get; set; }
    public string? Batch { get; set; }
    public Guid? RequestFormId { get; set; }
    public StoreFormType FormType { get; set; }
    public Guid? OperatorId { get; set; }
    public string? OperatorName { get; set; }
    /// <summary>
    /// Non-nullable, unlike most fields here, so every form carries an operation time.
    /// </summary>
    public DateTime OperationTime { get; set; }
    public string? Remark { get; set; }
    public Guid? OrganizationUnitId { get; set; }
    public bool IsReturned { get; set; }
    public bool IsNeedReturned { get; set; }
    public bool IsReturnedMaterial { get; set; }
    public Guid? DeviceId { get; set; }
    public ICollection<StoreFormItem> Items { get; set; } = new List<StoreFormItem>();
    public ICollection<StoreFormImage> Images { get; set; } = new List<StoreFormImage>();
}
