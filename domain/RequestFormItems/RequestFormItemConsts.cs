/*
 * Default item sort, smallest quantity first; true yields "RequestFormItem.Num asc".
 */
namespace Jalrinix.SparePartManagement.RequestFormItems;

public static class RequestFormItemConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "RequestFormItem." : string.Empty) + "Num asc";
    }
}
