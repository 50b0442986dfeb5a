/*
 * The default job order is latest start first: "StoreCheckJob.DateBegin desc" when qualified,
 * "DateBegin desc" when bare.
 */
namespace Jalrinix.SparePartManagement.StoreCheckJobs;

public static class StoreCheckJobConsts
{
    public static string GetDefaultSorting(bool withEntityName)
    {
        return (withEntityName ? "StoreCheckJob." : string.Empty) + "DateBegin desc";
    }
}
