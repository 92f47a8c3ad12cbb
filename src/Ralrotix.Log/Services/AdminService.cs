/*
 * Passes AdminEntity create, read, update and delete calls straight to its AdminRepository and
 * puts a guard in front of the list and count queries. Each query first runs its filter and sort
 * strings through SecUtility.CheckParameter; if that check throws, the query returns 0 or an empty
 * list instead of reaching the repository. Overloads without a filter forward String.Empty, so
 * every query path ends in the checked versions.
 */
using System;
using System.Collections.Generic;
using Ralrotix.Log.Repositories;
using Ralrotix.Log.Entities;
using Ralrotix.Utility.Text;

namespace Ralrotix.Log.Services
{
    /// <summary>
    /// Each instance creates its own AdminRepository, so the service holds no state beyond that
    /// repository.
    /// </summary>
    public class AdminService
    {
        /// <summary>
        /// 仓储层
        /// </summary>
        private readonly AdminRepository _repository = new AdminRepository();

        #region 基本操作
        /// <summary>
        /// 日志添加一条数据
        /// </summary>
        /// <param name="entity">日志明细对象</param>
        /// <returns>新增成绩标识</returns>
        public Int32 Insert(AdminEntity entity)
        {
            return _repository.Insert(entity);
        }
        /// <summary>
        /// 日志删除一条数据
        /// </summary>
        /// <param name="AdminID">日志编号</param>
        /// <returns>真或假</returns>
        public bool Delete(params Int32[] AdminID)
        {
            // The params array lets one call pass several IDs; the whole array goes to the
            // repository in a single call, and the returned bool comes from there.
            return _repository.Delete(AdminID);
        }
        /// <summary>
        /// 日志修改一条数据
        /// </summary>
        /// <param name="entity">日志明细对象</param>        
        /// <returns>真或假</returns>
        public bool Update(AdminEntity entity)
        {
            return _repository.Update(entity);
        }
        /// <summary>
        /// 日志获得一个对象实体
        /// </summary>
        /// <param name="AdminID">日志编号</param>
        public AdminEntity GetEntity(Int32 AdminID)
        {
            return _repository.GetEntity(AdminID);
        }

        #endregion 基本操作

        #region 日志集合
        /// <summary>
        /// 日志记录行数
        /// </summary>
        public int GetListCount()
        {
            // Forwards String.Empty so the count goes through the same check as a caller-supplied
            // filter.
            return this.GetListCount(String.Empty);
        }
        /// <summary>
        /// 日志记录行数
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        public int GetListCount(String strWhere)
        {
            try
            {
                // strWhere is passed by ref, so the repository receives whatever value the check
                // leaves in it; the filter takes true as the fourth flag, unlike the sort order
                // below.
                SecUtility.CheckParameter(ref strWhere, false, false, false, true, 255, "strWhere");
            }
            catch
            {
                // Any exception from the check, of any type, becomes a count of 0, so callers
                // cannot tell a rejected filter from an empty table.
                return 0;
            }
            return _repository.GetListCount(strWhere);
        }
        /// <summary>
        /// 日志获得记录集
        /// </summary>
        /// <returns></returns>
        public IList<AdminEntity> GetList()
        {
            return GetList(String.Empty);
        }
        /// <summary>
        /// 日志获得记录集
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns></returns>
        public IList<AdminEntity> GetList(String strWhere)
        {
            try
            {
                SecUtility.CheckParameter(ref strWhere, false, false, false, true, 255, "strWhere");
            }
            catch
            {
                // A rejected filter yields a new empty list rather than null, so callers can
                // iterate the result without a null test.
                return new List<AdminEntity>();
            }
            return _repository.GetList(strWhere);
        }


        /// <summary>
        /// 获得记录集
        /// </summary>
        /// <param name="Top">数据行数</param>
        /// <param name="strWhere">查询条件</param>
        /// <param name="filedOrder">排序字段</param>
        /// <returns></returns>
        public IList<AdminEntity> GetList(int Top, string strWhere, string filedOrder)
        {
            try
            {
                SecUtility.CheckParameter(ref strWhere, false, false, false, true, 255, "strWhere");
                // The sort string is checked with false as the fourth flag where the filter used
                // true; if either check throws, neither string reaches the repository.
                SecUtility.CheckParameter(ref filedOrder, false, false, false, false, 255, "filedOrder");
            }
            catch
            {
                return new List<AdminEntity>();
            }
            return _repository.GetList(Top, strWhere, filedOrder);
        }
        /// <summary>
        /// 分页获取记录集
        /// </summary>
        /// <param name="filedOrder">排序字段,如: id ASC</param>
        /// <param name="PageIndex">页码</param>
        /// <param name="PageSize">页大小</param>
        public IList<AdminEntity> GetList(String filedOrder, Int32 PageIndex, Int32 PageSize)
        {
            // Paging without a filter passes String.Empty so the four-argument overload performs
            // the checks.
            return GetList(String.Empty, filedOrder, PageIndex, PageSize);
        }
        /// <summary>
        /// 分页获取记录集
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="filedOrder">排序字段,如: id ASC</param>
        /// <param name="PageIndex">页码</param>
        /// <param name="PageSize">页大小</param>
        /// <returns></returns>
        public IList<AdminEntity> GetList(String strWhere, String filedOrder, Int32 PageIndex, Int32 PageSize)
        {
            try
            {
                SecUtility.CheckParameter(ref strWhere, false, false, false, true, 255, "strWhere");
                SecUtility.CheckParameter(ref filedOrder, false, false, false, false, 255, "filedOrder");
            }
            catch
            {
                return new List<AdminEntity>();
            }
            // PageIndex and PageSize pass through unchecked; only the two strings are validated.
            return _repository.GetList(strWhere, filedOrder, PageIndex, PageSize);
        }
        #endregion
    }
}
