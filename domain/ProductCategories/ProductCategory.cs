/*
 * Places a product category in a tree through ParentId, Parent and Children. ParentId is nullable,
 * so a category can have no parent, and Children starts as an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using Jalrinix.Abp.Trees;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SparePartManagement.ProductCategories;

public class ProductCategory : AggregateRoot<Guid>, ITreeEntity<ProductCategory>
{
    public Guid? TenantId { get; set; }
    public string Name { get; set; } = null!;
    public string? Description { get; set; }
    public bool IsMustReturned { get; set; }
    public Guid? ParentId { get; set; }
    public ProductCategory? Parent { get; set; }
    public ICollection<ProductCategory> Children { get; set; } = new List<ProductCategory>();
    public string Code { get; set; } = null!;
    public int Level { get; set; }
}
