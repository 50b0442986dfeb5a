/*
 * Default SKU sort, oldest production date first; true yields "ProductSku.ProductionDate asc".
 */
namespace Jalrinix.SparePartManagement.ProductSkus;

public static class ProductSkuConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "ProductSku." : string.Empty) + "ProductionDate asc";
    }
}
