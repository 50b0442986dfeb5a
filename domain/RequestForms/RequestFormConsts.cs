/*
 * Default form sort, newest created first; true yields "RequestForm.CreationTime desc".
 */
namespace Jalrinix.SparePartManagement.RequestForms;

public static class RequestFormConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "RequestForm." : string.Empty) + "CreationTime desc";
    }
}
