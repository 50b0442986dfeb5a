/*
 * Default factory sort by name ascending; true yields "ProductFactory.FactoryName asc".
 */
namespace Jalrinix.SparePartManagement.ProductFactories;

public static class ProductFactoryConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "ProductFactory." : string.Empty) + "FactoryName asc";
    }
}
