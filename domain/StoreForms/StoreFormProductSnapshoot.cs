using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.StoreForms;

/// <summary>A product as it stood when a store form was made.</summary>
public class StoreFormProductSnapshoot : Entity<Guid>
{
    public Guid FormId { get; set; }
    public Guid? ProductId { get; set; }
}
