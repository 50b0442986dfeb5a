/*
 * Gives product queries an optional eager load of their QR codes, so callers can choose whether to
 * fetch them.
 */
using System.Linq;
using System.Linq.Dynamic.Core;
using Jalrinix.SparePartManagement.Suppliers;
using Jalrinix.SparePartManagement.ProductCategories;
using Jalrinix.SparePartManagement.ProductFactories;
using Jalrinix.SparePartManagement.ProductStocks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.Products
{
    public static class ProductEfCoreQuerableExtensions
    {
        public static IQueryable<Product> IncludeDetails(
            this IQueryable<Product> queryable,
            bool include = true
        )
        {
            // With include set to false the query is returned unchanged, and the QR codes are not
            // loaded.
            if (!include)
            {
                return queryable;
            }

            return queryable
                .Include(x => x.QrCodes);
        }
    }
}
