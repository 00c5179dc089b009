/*
 * Supplies DAO instances by type, optionally bound to a given unit of work.
 */
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL
{
    public interface IGetDAOFactory
    {
        T2 GetDAO<T1, T2>() where T1 : AbstractDAO;
        T1 GetDAO<T1>() where T1 : AbstractDAO;
        T1 GetDAO<T1>(UnitOfWorkBase uow) where T1 : AbstractDAO;
    }
}
