/*
 * Declares the domain layer as an ABP module that configures nothing itself.
 */
using Volo.Abp.Modularity;

namespace Jalrinix.SparePartManagement;

public class SparePartManagementDomainModule : AbpModule
{
}
