/*
 * Plans sort by name ascending: "StoreCheckPlan.Name asc" when qualified, else "Name asc".
 */
namespace Jalrinix.SparePartManagement.StoreChecks;

public static class StoreCheckPlanConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "StoreCheckPlan." : string.Empty) + "Name asc";
    }
}
