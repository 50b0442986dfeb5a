/*
 * Holds one request form: title, requester and organization unit each by id and name, state, type,
 * business type and key, planned use time, and Items and Attachments lists that start empty. The
 * creation audit base supplies the CreationTime that RequestFormConsts sorts newest first.
 */
using System;
using System.Collections.Generic;
using Jalrinix.SparePartManagement.RequestFormItems;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.RequestForms;

public class RequestForm : CreationAuditedAggregateRoot<Guid>
{
    public Guid? TenantId { get; set; }
    public string Title { get; set; } = null!;
    public Guid? RequestUserId { get; set; }
    public DateTime? RequestDate { get; set; }
    public string? RequestUserName { get; set; }
    /// <summary>
    /// A new form's State is the enum's first member, as default(RequestFormState) is 0;
    /// BusinessType likewise starts as Normal.
    /// </summary>
    public RequestFormState State { get; set; }
    public RequestFormType FormType { get; set; }
    public string? Code { get; set; }
    public Guid? RequestOrganizationUnitId { get; set; }
    public string? RequestOrganizationUnitName { get; set; }
    public string? UserPlace { get; set; }
    public string? CancelRemark { get; set; }
    public string? DockNo { get; set; }
    public DateTime? PlanUseTime { get; set; }
    public string? Remark { get; set; }
    public RequestFormBusinessType BusinessType { get; set; }
    public string? BusinessKey { get; set; }
    public ICollection<RequestFormItem> Items { get; set; } = new List<RequestFormItem>();
    public ICollection<RequestFormAttachment> Attachments { get; set; } = new List<RequestFormAttachment>();
}
