/*
 * Tags sort by name: "Tag.Name asc" or "Name asc".
 */
namespace Jalrinix.SparePartManagement.Tags;

public static class TagConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "Tag." : string.Empty) + "Name asc";
    }
}
