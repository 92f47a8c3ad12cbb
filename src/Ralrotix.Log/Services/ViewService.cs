/*
 * Public entry point for ViewEntity records, keyed by content type and content ID, that delegates
 * every call to one ViewRepository. Single-record calls (Exists, Insert, Delete, Update,
 * GetEntity) pass straight through without checks. The count and list methods first pass strWhere
 * and, where present, filedOrder through SecUtility.CheckParameter with a 255 limit. Any exception
 * from that check is swallowed, and the method returns 0 or a new empty list without querying.
 * Overloads without a condition forward string.Empty.
 */
using System.Web;
using System.Collections.Generic;
using Ralrotix.Utility;
using Ralrotix.Utility.Text;
using Ralrotix.Log.Entities;
using Ralrotix.Log.Repositories;

namespace Ralrotix.Log.Services
{
    /// <summary>
    /// 内容查看
    /// </summary>
    public class ViewService
    {
        /// <summary>
        /// Created by the field initializer, one per service instance. The service holds no other
        /// state.
        /// </summary>
        private readonly ViewRepository _repository = new ViewRepository();

        #region 是否已存在该项列
        /// <summary>
        /// 是否已存在缓存实体
        /// </summary>
        /// <param name="ContentType">内容类型</param>
        /// <param name="ContentID">内容编号</param>
        /// <returns></returns>
        public bool Exists(ContentEnum.ContentTypeEnum ContentType, int ContentID)
        {
            return _repository.Exists(ContentType, ContentID);
        }
        #endregion


        #region 增删改实体
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity"></param>
        /// <returns>返回自增编号</returns>
        public int Insert(ViewEntity entity)
        {
            return _repository.Insert(entity);
        }

        /// <summary>
        /// 删除缓存实体
        /// </summary>
        /// <param name="ViewID">缓存实体标识</param>
        /// <returns></returns>
        public bool Delete(params int[] ViewID)
        {
            return _repository.Delete(ViewID);
        }

        /// <summary>
        /// 修改缓存实体
        /// </summary>
        /// <param name="entity">缓存实体</param>
        public bool Update(ViewEntity entity)
        {
            return _repository.Update(entity);
        }

        #endregion

        #region 获取一个缓存实体
        /// <summary>
        /// 获取一个缓存实体
        /// </summary>
        /// <param name="ContentType">内容类型</param>
        /// <param name="ContentID">内容编号</param>
        /// <returns></returns>
        public ViewEntity GetEntity(ContentEnum.ContentTypeEnum ContentType, int ContentID)
        {
            return _repository.GetEntity(ContentType, ContentID);
        }
        #endregion

        #region 获取对象列表
        #region 获取对象列表 分页以后的 以及排好序的个数
        /// <summary>
        /// 分页以后的 以及排好序的个数
        /// </summary>
        public int GetListCount()
        {
            // Forwards an empty condition, which still goes through the parameter check below.
            return GetListCount(string.Empty);
        }
        /// <summary>
        /// 分页以后的 以及排好序的个数
        /// </summary>
        /// <param name="strWhere">查询语句</param>
        /// <returns></returns>
        public int GetListCount(string strWhere)
        {
            // CheckParameter takes strWhere by ref, so the repository receives whatever value the
            // check leaves in it, not necessarily the caller's string.
            try
            {
                SecUtility.CheckParameter(ref strWhere, false, false, false, true, 255, "strWhere");
            }
            catch
            {
                // Any exception from the check becomes a count of 0, so a caller cannot tell a
                // rejected condition from an empty result.
                return 0;
            }
            return _repository.GetListCount(strWhere);
        }
        #endregion

        #region 获取对象列表 全部的
        /// <summary>
        /// 全部的
        /// </summary>
        public IList<ViewEntity> GetList()
        {
            return GetList(string.Empty);
        }
        /// <summary>
        /// 全部的
        /// </summary>
        /// <param name="strWhere">查询语句</param>
        public IList<ViewEntity> GetList(string strWhere)
        {
            try
            {
                SecUtility.CheckParameter(ref strWhere, false, false, false, true, 255, "strWhere");
            }
            catch
            {
                // A rejected condition yields a fresh empty list rather than null.
                return new List<ViewEntity>();
            }
            return _repository.GetList(strWhere);
        }

        #endregion

        #region 获取对象列表 只返回Top几个
        /// <summary>
        /// 只返回Top几个
        /// </summary>
        /// <param name="Top">显示数量</param>
        /// <param name="strWhere">查询语句</param>
        /// <param name="filedOrder">排序语句</param>
        public IList<ViewEntity> GetList(int Top, string strWhere, string filedOrder)
        {
            try
            {
                // The two checks differ only in their fifth argument. If either one throws, no
                // query runs.
                SecUtility.CheckParameter(ref strWhere, false, false, false, true, 255, "strWhere");
                SecUtility.CheckParameter(ref filedOrder, false, false, false, false, 255, "filedOrder");
            }
            catch
            {
                return new List<ViewEntity>();
            }
            return _repository.GetList(Top, strWhere, filedOrder);
        }
        #endregion



        #region 获取对象列表 分页的 以及排好序的
        /// <summary>
        /// 分页的 以及排好序的
        /// </summary>
        /// <param name="filedOrder">排序语句</param>
        /// <param name="PageIndex">当前页</param>
        /// <param name="PageSize">页面大小</param>
        public IList<ViewEntity> GetList(string filedOrder, int PageIndex, int PageSize)
        {
            // Only filedOrder is checked. PageIndex and PageSize reach the repository unchanged.
            return GetList(string.Empty, filedOrder, PageIndex, PageSize);
        }
        /// <summary>
        /// 分页的 以及排好序的
        /// </summary>
        /// <param name="strWhere">查询语句</param>
        /// <param name="filedOrder">排序语句</param>
        /// <param name="PageIndex">当前页</param>
        /// <param name="PageSize">页面大小</param>
        public IList<ViewEntity> GetList(string strWhere, string filedOrder, int PageIndex, int PageSize)
        {
            try
            {
                SecUtility.CheckParameter(ref strWhere, false, false, false, true, 255, "strWhere");
                SecUtility.CheckParameter(ref filedOrder, false, false, false, false, 255, "filedOrder");
            }
            catch
            {
                return new List<ViewEntity>();
            }
            // Neither Top nor the paging numbers are checked in this class; they reach the
            // repository as given.
            return _repository.GetList(strWhere, filedOrder, PageIndex, PageSize);
        }
        #endregion
        #endregion
    }
}
