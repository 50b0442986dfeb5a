/*
 * Default product sort by name ascending; true yields "Product.Name asc".
 */
namespace Jalrinix.SparePartManagement.Products;

public static class ProductConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "Product." : string.Empty) + "Name asc";
    }
}
