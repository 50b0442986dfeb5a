/*
 * Reads RequestForm rows through EF Core for the ABP repository layer. GetListAsync and
 * GetCountAsync both build their query through ApplyFilter with the same filter arguments, so a
 * page and its total count agree when both are called with the same filters. ApplyFilter only
 * composes conditions and runs nothing. The public methods then add details, sorting, paging or
 * counting and execute the query. GetCountByCreationTimeAsync does not use ApplyFilter and counts
 * by creation day alone.
 */
using Jalrinix.SparePartManagement.EntityFrameworkCore;
using Jalrinix.SparePartManagement.RequestFormItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SparePartManagement.RequestForms
{
    /// <summary>
    /// Binds ABP's EfCoreRepository base to the RequestForm entity with Guid keys and implements
    /// IRequestFormRepository on top of it; the DbContext comes from the provider handed to the
    /// base constructor.
    /// </summary>
    public class EfCoreRequestFormRepository : EfCoreRepository<ISparePartManagementDbContext, RequestForm, Guid>, IRequestFormRepository
    {
        /// <summary>
        /// Upper bound on how many ids ApplyFilter accepts; a larger array makes it throw before
        /// any condition is composed.
        /// </summary>
        private const int MaxIdsLength = 1000;
        
        public EfCoreRequestFormRepository(IDbContextProvider<ISparePartManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {

        }

        /// <summary>
        /// ABP's base repository uses this queryable when callers ask for entities with details; it
        /// is the plain queryable with IncludeDetails(true) applied, so what gets loaded is decided
        /// by that extension.
        /// </summary>
        public async override Task<IQueryable<RequestForm>> WithDetailsAsync()
        {
            return (await GetQueryableAsync().ConfigureAwait(false)).IncludeDetails(true);
        }

        public async Task<List<RequestForm>> GetListAsync(
            string filterText = null,
            string title = null,
            Guid? roomId = null,
            Guid? requestUserId = null,
            DateTime? requestDateMin = null,
            DateTime? requestDateMax = null,
            string requestUserName = null,
            RequestFormState? state = null,
            Guid? toRoomId = null,
            RequestFormType? formType = null,
            string code = null,
            Guid? requestOrganizationUnitId = null,
            string requestOrganizationUnitName = null,
            string userPlace = null,
            string cancelRemark = null,
            string dockNo = null,
            DateTime? planUseTimeMin = null,
            DateTime? planUseTimeMax = null,
            string remark = null,
            Guid[] ids = null,
            Guid? userId = null,
            RequestFormBusinessType? businessType = null,
            string businessKey = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            bool includeDetails = false,
            CancellationToken cancellationToken = default)
        {
            var query = await GetQueryableAsync().ConfigureAwait(false);


            // Steps run in this order: filter, include details, sort, then page. An empty or
            // whitespace sorting falls back to RequestFormConsts.GetDefaultSorting(false);
            // otherwise System.Linq.Dynamic.Core parses the string, so it must name RequestForm
            // properties. PageBy skips and then takes: skipCount 20 with maxResultCount 10 returns
            // the 21st to 30th matches, and the defaults 0 and int.MaxValue return all of them.
            return await ApplyFilter(query, filterText, title, roomId, requestUserId, requestDateMin, requestDateMax, requestUserName, state, toRoomId, formType, code, requestOrganizationUnitId, requestOrganizationUnitName, userPlace, cancelRemark, dockNo, planUseTimeMin, planUseTimeMax, remark, ids, userId, businessType, businessKey)
                .IncludeDetails(includeDetails)
                .OrderBy(string.IsNullOrWhiteSpace(sorting) ? RequestFormConsts.GetDefaultSorting(false) : sorting)
                .PageBy(skipCount, maxResultCount)
                .ToListAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Counts with the same filters as GetListAsync but without details, sorting or paging,
        /// which gives the total behind a paged list.
        /// </summary>
        public async Task<long> GetCountAsync(
            string filterText = null,
            string title = null,
            Guid? roomId = null,
            Guid? requestUserId = null,
            DateTime? requestDateMin = null,
            DateTime? requestDateMax = null,
            string requestUserName = null,
            RequestFormState? state = null,
            Guid? toRoomId = null,
            RequestFormType? formType = null,
            string code = null,
            Guid? requestOrganizationUnitId = null,
            string requestOrganizationUnitName = null,
            string userPlace = null,
            string cancelRemark = null,
            string dockNo = null,
            DateTime? planUseTimeMin = null,
            DateTime? planUseTimeMax = null,
            string remark = null,
            Guid[] ids = null,
            Guid? userId = null,
            RequestFormBusinessType? businessType = null,
            string businessKey = null,
            CancellationToken cancellationToken = default)
        {
            var query = await GetQueryableAsync().ConfigureAwait(false);


            // LongCountAsync yields a long, so the total is not limited to the int range.
            return await ApplyFilter(query, filterText, title, roomId, requestUserId, requestDateMin, requestDateMax, requestUserName, state, toRoomId, formType, code, requestOrganizationUnitId, requestOrganizationUnitName, userPlace, cancelRemark, dockNo, planUseTimeMin, planUseTimeMax, remark, ids, userId, businessType, businessKey)
                .LongCountAsync(GetCancellationToken(cancellationToken)).ConfigureAwait(false);
        }

        /// <summary>
        /// Composes conditions without executing them. Each WhereIf adds its predicate only when
        /// its flag is true, so a null value, or a null, empty or whitespace string, leaves that
        /// field unfiltered. Text fields match by substring. filterText matches when any of eight
        /// text columns contains it. Date ranges include both bounds: with requestDateMin and
        /// requestDateMax set to the same instant, only forms with exactly that RequestDate remain.
        /// </summary>
        protected virtual IQueryable<RequestForm> ApplyFilter(
            IQueryable<RequestForm> query,
            string filterText,
            string title = null,
            Guid? roomId = null,
            Guid? requestUserId = null,
            DateTime? requestDateMin = null,
            DateTime? requestDateMax = null,
            string requestUserName = null,
            RequestFormState? state = null,
            Guid? toRoomId = null,
            RequestFormType? formType = null,
            string code = null,
            Guid? requestOrganizationUnitId = null,
            string requestOrganizationUnitName = null,
            string userPlace = null,
            string cancelRemark = null,
            string dockNo = null,
            DateTime? planUseTimeMin = null,
            DateTime? planUseTimeMax = null,
            string remark = null,
            Guid[] ids = null,
            Guid? userId = null,
            RequestFormBusinessType? businessType = null,
            string businessKey = null)
        {
            // Null or empty ids pass this check, and 1001 ids throw here. An empty array still
            // reaches the last WhereIf, since only null skips that one, and it then matches no
            // rows.
            if (!ids.IsNullOrEmpty() && ids.Count() > MaxIdsLength)
            {
                throw new ArgumentException($"参数ids不允许超过最大限制{MaxIdsLength}", nameof(ids));
            }
            
            // Some conditions always apply. With no businessType, only rows whose BusinessType is
            // a defined RequestFormBusinessType member remain. Forms in state 未提交 appear only when
            // userId is given and equals their CreatorId; with no userId they are always excluded,
            // while forms in other states pass either way. businessKey must match exactly, not as
            // a substring. roomId and toRoomId keep forms with at least one item whose RoomId or
            // ToRoomId equals the value.
            return query
                    .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.Title.Contains(filterText) || e.RequestUserName.Contains(filterText) || e.Code.Contains(filterText) || e.RequestOrganizationUnitName.Contains(filterText) || e.UserPlace.Contains(filterText) || e.CancelRemark.Contains(filterText) || e.DockNo.Contains(filterText) || e.Remark.Contains(filterText))
                    .WhereIf(!string.IsNullOrWhiteSpace(title), e => e.Title.Contains(title))
                    .WhereIf(requestUserId != null, e => e.RequestUserId == requestUserId)
                    .WhereIf(requestDateMin != null, e => e.RequestDate >= requestDateMin.Value)
                    .WhereIf(requestDateMax != null, e => e.RequestDate <= requestDateMax.Value)
                    .WhereIf(!string.IsNullOrWhiteSpace(requestUserName), e => e.RequestUserName.Contains(requestUserName))
                    .WhereIf(state != null, e => e.State == state)
                    .WhereIf(formType != null, e => e.FormType == formType)
                    .WhereIf(!string.IsNullOrWhiteSpace(code), e => e.Code.Contains(code))
                    .WhereIf(requestOrganizationUnitId != null, e => e.RequestOrganizationUnitId == requestOrganizationUnitId)
                    .WhereIf(!string.IsNullOrWhiteSpace(requestOrganizationUnitName), e => e.RequestOrganizationUnitName.Contains(requestOrganizationUnitName))
                    .WhereIf(!string.IsNullOrWhiteSpace(userPlace), e => e.UserPlace.Contains(userPlace))
                    .WhereIf(!string.IsNullOrWhiteSpace(cancelRemark), e => e.CancelRemark.Contains(cancelRemark))
                    .WhereIf(!string.IsNullOrWhiteSpace(dockNo), e => e.DockNo.Contains(dockNo))
                    .WhereIf(planUseTimeMin != null, e => e.PlanUseTime >= planUseTimeMin.Value)
                    .WhereIf(planUseTimeMax != null, e => e.PlanUseTime <= planUseTimeMax.Value)
                    .WhereIf(!string.IsNullOrWhiteSpace(remark), e => e.Remark.Contains(remark))
                    .WhereIf(!businessKey.IsNullOrWhiteSpace(), x => !string.IsNullOrWhiteSpace(x.BusinessKey) && x.BusinessKey == businessKey)
                    .WhereIf(businessType.HasValue, x => x.BusinessType == businessType.Value)
                    .WhereIf(businessType == null, x => Enum.GetValues<RequestFormBusinessType>().Contains(x.BusinessType))
                    .WhereIf(userId.HasValue, x => x.State != RequestFormState.未提交 || (x.State == RequestFormState.未提交 && x.CreatorId.HasValue && x.CreatorId.Value == userId))
                    .WhereIf(userId == null, x => x.State != RequestFormState.未提交)
                    .WhereIf(roomId.HasValue, x => x.Items.Any(i => i.RoomId.HasValue && i.RoomId.Value == roomId.Value))
                    .WhereIf(toRoomId.HasValue, x => x.Items.Any(i => i.ToRoomId.HasValue && i.ToRoomId.Value == toRoomId.Value))
                    .WhereIf(ids != null, x => ids.Contains(x.Id))
                ;
        }

        /// <summary>
        /// 根据创建时间获取物料用量申请单的个数
        /// </summary>
        /// <param name="time">时间</param>
        /// <param name="cancellationToken">取消标记</param>
        public async Task<int> GetCountByCreationTimeAsync(DateTime time,
            CancellationToken cancellationToken = default)
        {
            // Counts forms created from midnight of the given day's date up to, but not including,
            // midnight of the next day. Only the date part of the time is used: for example, 2:30
            // pm on a day gives that day at 00:00 until the next day at 00:00.
            var date1 = time.Date;
            var date2 = time.Date.AddDays(1);
            // Uses the plain queryable, so none of ApplyFilter's rules apply here: forms in state
            // 未提交 and forms of every business type are counted.
            var query2 = (await GetQueryableAsync().ConfigureAwait(false))
                .Where(x => x.CreationTime >= date1 && x.CreationTime < date2);

            // Returns an int count, unlike the long returned by GetCountAsync.
            return await query2.CountAsync(GetCancellationToken(cancellationToken)).ConfigureAwait(false);
        }
    }
}
