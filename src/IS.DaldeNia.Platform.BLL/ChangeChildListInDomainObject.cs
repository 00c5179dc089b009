using System;
using System.Collections.Generic;
using System.Reflection;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.Platform.BLL
{
    /// <summary>
    /// Можно переопределить общее поведение таким образом, чтобы 
    /// срабатывала логика удаления отдельных элементов.
    /// </summary>
    public class ChangeChildListInDomainObject<T, MainObject, QueryParam> : IChangeChildListInDomainObject<T, MainObject>
        where T : DomainObject, new()
        where MainObject : DomainObject, new()
        where QueryParam : BaseQueryParam
    {
        /// <summary>
        /// Добавляемый и редактируемый список
        /// </summary>
        protected List<T> addedOrEditedItems;

        /// <summary>
        /// Удаляемый список
        /// </summary>
        protected List<long> deleted;

        /// <summary>
        /// БЛЛ для работы с дочерними объектами. 
        /// </summary>
        private IAbstractCRUDBLL<T, QueryParam> _childBLL;

        /// <summary>
        /// запрос пользователя
        /// </summary>
        private QueryParamDeserialize _queryParamDeserialize;
        /// <summary>
        /// Blocks construction without the parameter names and the child BLL.
        /// </summary>
        private ChangeChildListInDomainObject() { }
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="addedOrEditedItemsNameParam">имя переменной содержащей список добавляемых и изменяемых объектов</param>
        /// <param name="deletedListNameParam">имя переменной содержащей список удаляемых id</param>
        /// <param name="childBLL">БЛЛ для работы с дочерними объектами, по умолчанию не производится сохранение у дочерних объектов.</param>
        /// <param name="queryParamDeserialize">Запрос пользователя</param>
        public ChangeChildListInDomainObject(string addedOrEditedItemsNameParam, string deletedListNameParam, IAbstractCRUDBLL<T, QueryParam> childBLL, QueryParamDeserialize queryParamDeserialize)
        {
            _childBLL = childBLL;
            if (_childBLL != null)
            {
                // This changes the caller's BLL instance, and the flags stay set on it after this
                // object is done.
                _childBLL.IsChangeWithoutSave = true;
                _childBLL.IsDeleteWithoutSave = true;
            }
            else
                throw new Exception("Отсутствует БЛЛ для сохранения дочерних объектов");

            _queryParamDeserialize = queryParamDeserialize;
            // With no request, both lists stay null and ChangeChildren does nothing.
            if (queryParamDeserialize != null)
            {
                addedOrEditedItems = queryParamDeserialize.GetObject<List<T>>(addedOrEditedItemsNameParam);
                deleted = queryParamDeserialize.GetObject<List<long>>(deletedListNameParam);
            }
        }

        /// <summary>
        /// Производит обратоку дочерних объектов
        /// </summary>
        /// <param name="prepareItemResult">обрабатываемый объект</param>
        /// <param name="listChildren">дочерние объекты</param>
        /// <param name="nameFieldMain">наименование внешнего ключа</param>
        public void ChangeChildren(PrepareItemResult<MainObject> prepareItemResult, ICollection<T> listChildren, string nameFieldMain)
        {
            // Deletions run before creates and updates. A failed delete adds an error but does not
            // stop the loop.
            if (deleted != null)
            {
                foreach (long id in deleted)
                {
                    ResultSave resultBLLDelete = _childBLL.DeleteItem(id, null, null);
                    if (!resultBLLDelete.IsSaved)
                    {
                        prepareItemResult.AddError(resultBLLDelete.Message);
                    }
                }
            }
            if (addedOrEditedItems != null)
            {
                // The Id selects the action: 0 or less means CREATE, so Id 0 is created and Id 15
                // is updated.
                addedOrEditedItems.ForEach(item => Change(prepareItemResult, nameFieldMain, listChildren, item.Id <= 0 ? ExecuteType.CREATE : ExecuteType.UPDATE, item, _queryParamDeserialize));
            }
        }

        /// <summary>
        /// обрабатывает элемент
        /// </summary>
        /// <param name="result">обрабатываемый объект</param>
        /// <param name="nameFieldMain">наименование внешнего ключа</param>
        /// <param name="listChildren">дочерние объекты</param>
        /// <param name="executeType">действие</param>
        /// <param name="item">Обрабатываемый элемент</param>
        /// <param name="queryParamDeserialize">запрос пользователя</param>
        private void Change(PrepareItemResult<MainObject> result, string nameFieldMain, ICollection<T> listChildren, ExecuteType executeType, T item, QueryParamDeserialize queryParamDeserialize)
        {
            //Устанавливаем свойство
            PropertyInfo prop = item.GetType().GetProperty(nameFieldMain);
            // If the named foreign-key property does not exist, the child is saved without a link
            // to its parent and no error is raised.
            if (prop != null)
            {
                prop.SetValue(item, result.Item, null);
            }
            ResultSave resultBLLChild = _childBLL.SaveWithPrepareItem(item, executeType, queryParamDeserialize, new BaseParamValidate());
            if (resultBLLChild.IsSaved)
            {
                //Если список child == null то он хранится в БД, устанавливаем его
                if (listChildren == null)
                {
                    listChildren = new List<T>();
                }
                // The collection receives the item returned by the child BLL, not the incoming
                // one.
                listChildren.Add((T)(object)resultBLLChild.Item);
            }
            else
            {
                result.AddError(resultBLLChild.Message);
            }
            // Questions from the child are carried over whether or not it was saved.
            result.QuestionsRange(resultBLLChild.Questions);
        }
    }
}
