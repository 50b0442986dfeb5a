/*
 * Declares form state, form type with only Apply, and business type.
 */
namespace Jalrinix.SparePartManagement.RequestForms;

public enum RequestFormState
{
    未提交,
    已提交
}

public enum RequestFormType
{
    Apply
}

public enum RequestFormBusinessType
{
    Normal,
    Repair
}
