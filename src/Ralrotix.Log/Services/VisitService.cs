using System.Collections.Generic;
using Ralrotix.Utility;
using Ralrotix.Log.Entities;
using Ralrotix.Log.Repositories;
namespace Ralrotix.Log.Services
{
    /// <summary>
    /// Wraps VisitRepository. Unlike the other log services, no method here calls CheckParameter,
    /// so filter and order strings reach the repository exactly as given.
    /// </summary>
    public class VisitService
    {
        /// <summary>
        /// This instance creates and owns the repository.
        /// </summary>
        private readonly VisitRepository _repository = new VisitRepository();

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="VisitID"></param>
        /// <returns></returns>
        public bool Exists(int VisitID)
        {
            return _repository.Exists(VisitID);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Insert(VisitEntity entity)
        {
            return _repository.Insert(entity);
        }
     

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(params int[] VisitID)
        {
            // Called with no ids, params supplies an empty array, which is forwarded unchanged.
            return _repository.Delete(VisitID);

        }


        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(VisitEntity entity)
        {
            return _repository.Update(entity);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public VisitEntity GetEntity(int VisitID)
        {
            return _repository.GetEntity(VisitID);
        }

        /// <summary>
        /// 得到访问次数
        /// </summary>
        /// <returns></returns>
        public int GetListCount()
        {
            // Routes through the one-argument overload, which adds no check of its own.
            return GetListCount(string.Empty);
        }

        /// <summary>
        /// 得到访问次数
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public int GetListCount(string strWhere)
        {
            // strWhere is forwarded without a check and without the catch-and-return-0 handling
            // used in the other services. Repository exceptions propagate to the caller.
            return _repository.GetListCount(strWhere);
        }

        /// <summary>
        /// 得到访问次数
        /// </summary>
        /// <returns></returns>
        public int GetIPListCount()
        {
            // Calls the repository directly with an empty filter. This matches
            // GetIPListCount(string), since that overload adds nothing.
            return _repository.GetIPListCount(string.Empty);
        }

        /// <summary>
        /// 得到访问次数
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public int GetIPListCount(string strWhere)
        {
            return _repository.GetIPListCount(strWhere);
        }

        /// <summary>
        /// 得到有访问记录的天数
        /// </summary>
        /// <returns></returns>
        public int GetDayListCount()
        {
            // Calls the repository directly with an empty filter. This is the same as calling
            // GetDayListCount(string.Empty).
            return _repository.GetDayListCount(string.Empty);
        }

        /// <summary>
        /// 得到有访问记录的天数
        /// </summary>
        /// <returns></returns>
        public int GetDayListCount(string strWhere)
        {
            return _repository.GetDayListCount(strWhere);
        }

        /// <summary>
        /// 得到最高访问日期
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public KeyValuePair<string, int> GetDayHigh(string strWhere)
        {
            // Returns the pair as built by the repository. No empty-result handling is added here.
            return _repository.GetDayHigh(strWhere);
        }

        /// <summary>
        /// 得到最高访问日期 IP
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public KeyValuePair<string, int> GetDayIPHigh(string strWhere)
        {
            return _repository.GetDayIPHigh(strWhere);
        }

        /// <summary>
        /// 得到按天访问次数
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Dictionary<int, int> GetDay(string strWhere)
        {
            // The dictionary comes straight from the repository. Its keys and any missing periods
            // are as the repository produces them.
            return _repository.GetDay(strWhere);
        }

        /// <summary>
        /// 得到按天访问次数 IP
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Dictionary<int, int> GetDayIP(string strWhere)
        {
            return _repository.GetDayIP(strWhere);
        }

        /// <summary>
        /// 得到按月访问次数
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Dictionary<int, int> GetMonth(string strWhere)
        {
            return _repository.GetMonth(strWhere);
        }

        /// <summary>
        /// 得到按月访问次数 IP
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Dictionary<int, int> GetMonthIP(string strWhere)
        {
            return _repository.GetMonthIP(strWhere);
        }

        /// <summary>
        /// 得到按年访问次数
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Dictionary<int, int> GetYear(string strWhere)
        {
            return _repository.GetYear(strWhere);
        }

        /// <summary>
        /// 得到按年访问次数 IP
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Dictionary<int, int> GetYearIP(string strWhere)
        {
            return _repository.GetYearIP(strWhere);
        }

        /// <summary>
        /// 得到目录分类访问次数
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Dictionary<ContentEnum.ContentTypeEnum, int> GetContentType(string strWhere)
        {
            // Keys are ContentTypeEnum values as mapped by the repository.
            return _repository.GetContentType(strWhere);
        }
        /// <summary>
        /// 得到IP目录分类访问次数
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Dictionary<ContentEnum.ContentTypeEnum, int> GetContentTypeIP(string strWhere)
        {
            return _repository.GetContentTypeIP(strWhere);
        }

        /// <summary>
        /// 得到地理位置访问次数
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Dictionary<string, int> GetCity(string strWhere)
        {
            return _repository.GetCity(strWhere);
        }
        /// <summary>
        /// 得到IP地理位置访问次数
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Dictionary<string, int> GetCityIP(string strWhere)
        {
            return _repository.GetCityIP(strWhere);
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public IList<VisitEntity> GetList()
        {
            return GetList(string.Empty);
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public IList<VisitEntity> GetList(string strWhere)
        {
            // Unlike the list methods in the other services, there is no fallback to an empty
            // list. Exceptions from the repository propagate.
            return _repository.GetList(strWhere);
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public IList<VisitEntity> GetList(int Top, string strWhere, string filedOrder)
        {
            // Top, strWhere and filedOrder all pass through unchecked.
            return _repository.GetList(Top, strWhere, filedOrder);
        }

        /// <summary>
        /// 从登录表中取出记录
        /// </summary>
        /// <param name="Top"></param>
        /// <param name="strWhere"></param>
        /// <param name="filedOrder"></param>
        /// <returns></returns>
        public IList<VisitEntity> GetFromList(int Top, string strWhere, string filedOrder)
        {
            // Same signature as GetVisitList, but it calls a different repository query.
            return _repository.GetFromList(Top, strWhere, filedOrder);
        }

        /// <summary>
        /// 从登录表中取出记录
        /// </summary>
        /// <param name="Top"></param>
        /// <param name="strWhere"></param>
        /// <param name="filedOrder"></param>
        /// <returns></returns>
        public IList<VisitEntity> GetVisitList(int Top, string strWhere, string filedOrder)
        {
            return _repository.GetVisitList(Top, strWhere, filedOrder);
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public IList<VisitEntity> GetList(string filedOrder, int PageIndex, int PageSize)
        {
            return GetList(string.Empty, filedOrder, PageIndex, PageSize);
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public IList<VisitEntity> GetList(string strWhere, string filedOrder, int PageIndex, int PageSize)
        {
            // Filter, order and paging values are all forwarded as given.
            return _repository.GetList(strWhere, filedOrder, PageIndex, PageSize);
        }
    }
}
