/*
 * Models one stock count as an aggregate. It links the room, plan and job it belongs to, records
 * who counts it and its status, and owns three child collections (users, counted lots and listed
 * products), each keyed back to it by FormId.
 */
using System;
using System.Collections.Generic;
using Jalrinix.SparePartManagement.StoreCheckJobs;
using Jalrinix.SparePartManagement.StoreChecks;
using Jalrinix.SparePartManagement.StoreRooms;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreCheckForms;

/// <summary>The stock count of one room made by a check job.</summary>
public class StoreCheckForm : CreationAuditedAggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public string? Batch { get; set; }
    public Guid? RoomId { get; set; }
    public StoreRoom? Room { get; set; }
    public Guid? PlanId { get; set; }
    public StoreCheckPlan? Plan { get; set; }
    public Guid? JobId { get; set; }
    public StoreCheckJob? Job { get; set; }
    public Guid? UserId { get; set; }
    public string? UserName { get; set; }
    public StoreCheckFormStatus Status { get; set; }
    public DateTime? CheckEnd { get; set; }
    public decimal AbnormalCount { get; set; }
    /// <summary>
    /// The collections start empty, so a new form can be filled without a null check.
    /// </summary>
    public ICollection<StoreCheckFormUser> Users { get; set; } = new List<StoreCheckFormUser>();
    public ICollection<StoreCheckFormItem> Items { get; set; } = new List<StoreCheckFormItem>();
    public ICollection<StoreCheckFormProduct> Products { get; set; } = new List<StoreCheckFormProduct>();
}
