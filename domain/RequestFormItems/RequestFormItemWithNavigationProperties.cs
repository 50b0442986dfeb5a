/*
 * Pairs a request form item with its product, which may be null.
 */
using Jalrinix.SparePartManagement.Products;

namespace Jalrinix.SparePartManagement.RequestFormItems;

public class RequestFormItemWithNavigationProperties
{
    public RequestFormItem RequestFormItem { get; set; } = null!;
    public Product? Product { get; set; }
}
