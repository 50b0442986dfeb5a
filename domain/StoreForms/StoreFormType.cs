/*
 * Lists the nine kinds of form; PurchaseIn is 0, so it is the default.
 */
namespace Jalrinix.SparePartManagement.StoreForms;

public enum StoreFormType
{
    PurchaseIn,
    TransferIn,
    ApprovedTransferIn,
    OtherIn,
    ReturnIn,
    Adjust,
    SaleOut,
    ApplicationOut,
    TransferOut
}
