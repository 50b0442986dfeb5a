/*
 * Gives the default inventory sort, newest operation first; true yields "Inventory.OperationTime
 * desc".
 */
namespace Jalrinix.SparePartManagement.Inventories;

public static class InventoryConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "Inventory." : string.Empty) + "OperationTime desc";
    }
}
