/*
 * Creates DAO instances by reflection, each bound to a unit of work. The concrete type is found by
 * name in the assembly that declares the requested DAO type. The parameterless overloads use the
 * unit of work given to the constructor. The two-type overload casts the created DAO to an
 * interface.
 */
using System;
using System.Reflection;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL
{
    public class GetDAOFactory : IGetDAOFactory
    {
        #region Fields
        private UnitOfWorkBase _uow;
        #endregion Fields

        #region Constructors
        private GetDAOFactory()
        { }

        public GetDAOFactory(UnitOfWorkBase uow)
        {
            _uow = uow;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// С сохранением интерфейса T1
        /// </summary>
        public virtual T1 GetDAO<T1>() where T1 : AbstractDAO
        {
            try
            {
                return GetDAO<T1>(_uow);
            }
            catch (ArgumentNullException ex)
            {
                // Covers the case where no matching type is found in the assembly. The exception
                // is rethrown with a common message and the cause kept as the inner exception.
                throw new ArgumentNullException("Ошибка при создании объекта DAO.", ex);
            }
        }

        /// <summary>
        /// С преобразованием интерфейса T1 в интерфейс T2
        /// </summary>
        public virtual T2 GetDAO<T1, T2>() where T1 : AbstractDAO
        {
            try
            {
                // The cast through object throws `InvalidCastException` if the DAO does not
                // implement `T2`. The catch below does not handle that exception.
                return (T2)(object)GetDAO<T1>(_uow);
            }
            catch (ArgumentNullException ex)
            {
                throw new ArgumentNullException("Ошибка при создании объекта DAO.", ex);
            }
        }

        public virtual T1 GetDAO<T1>(UnitOfWorkBase uow) where T1 : AbstractDAO
        {
            try
            {
                var _assembly = typeof(T1).Assembly;
                // The last three characters are cut from the module name and the DAO type name is
                // appended. For example, `Foo.Dal.dll` and `InspectorDAO` give
                // `Foo.Dal.InspectorDAO`. If that type is missing, `GetType` returns null and
                // `CreateInstance` throws `ArgumentNullException`.
                return (T1)Activator.CreateInstance(_assembly.GetType(_assembly.ManifestModule.Name.Substring(0, _assembly.ManifestModule.Name.Length - 3) + typeof(T1).Name), uow);
            }
            catch (ArgumentNullException ex)
            {
                throw new ArgumentNullException("Ошибка при создании объекта DAO.", ex);
            }
        }
        #endregion Methods
    }
}
