/*
 * Links a product to a check form, with an integer Sort that gives its place among the form's
 * products.
 */
using System;
using Jalrinix.SparePartManagement.Products;

namespace Jalrinix.SparePartManagement.StoreCheckForms;

public class StoreCheckFormProduct
{
    public Guid FormId { get; set; }
    public Guid ProductId { get; set; }
    public Product? Product { get; set; }
    public int Sort { get; set; }
}
