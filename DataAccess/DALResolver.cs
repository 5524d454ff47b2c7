/*
 * Singleton lookup from a data-access interface type to one shared implementation instance, all
 * created once when the resolver is built.
 */
using System;
using System.Collections.Generic;
using Beldevo.Year_2019_Rep.DataAccess.Controller;
using Beldevo.Year_2019_Rep.DataAccess.sjcs;

namespace Beldevo.Year_2019_Rep.DataAccess
{
    /// <summary>
    /// 数据访问接口的实现（单例）
    /// </summary>
    public class DALResolver
    {
        private static readonly DALResolver _Instance = new DALResolver();

        public static DALResolver Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Each implementation is a single instance shared by every caller of Resolve.
        /// </summary>
        private readonly Dictionary<Type, object> dals = new Dictionary<Type, object>
        {
            { typeof(IAccountDAL), new AccountDAL() },
            { typeof(IDALController), new DALController() },
            { typeof(IDALsjcs), new DALsjcs() },
        };

        private DALResolver()
        {
        }

        public T Resolve<T>()
        {
            // An unregistered interface type throws KeyNotFoundException; a registered one is cast
            // to T.
            return (T)dals[typeof(T)];
        }
    }
}
