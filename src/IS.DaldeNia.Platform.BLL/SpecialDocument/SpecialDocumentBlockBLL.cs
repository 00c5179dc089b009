/*
 * Validates strict-reporting form blocks and keeps each block's SpecialDocument collection in step
 * with its inclusive StartNumber..EndNumber range. A block carries a serie, subtype, price and
 * that range, and its collection holds one document per number. IsValidate checks required fields
 * and range order, and asks for confirmation on large blocks; IsExistOtherReceiptInvoiceWaybill
 * asks for confirmation when the DAO finds a waybill holding the block. CheckEditAndAddStatus
 * first calls IsCheckEditBlock, which refuses the edit when GetBusy returns documents of the
 * stored block. It then compares the range in OldBlockState with the new range, deleting documents
 * that fall outside and creating missing ones through AddSpecialDocument. All collection changes
 * run with the unit of work's tracker switched off and then back on.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Consts;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Consts;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common.DAL.SpecialDocument.Interface;
using IS.DaldeNia.Platform.Common;

namespace IS.DaldeNia.Platform.BLL.SpecialDocument
{
    /// <summary>
    /// Класс Параметр для проверки 
    /// </summary>
    public class SpecialDocumentBlockParamValidate : BaseParamValidate 
    {
        /// <summary>
        /// Состояние сущности SpecialDocumentBlock на форме
        /// </summary>
        public SpecialDocumentBlock OldBlockState { get; set; }
        /// <summary>
        /// When set, AddSpecialDocument gives each new document only its first state and skips the
        /// second one.
        /// </summary>
        public bool IsRegion { get; set; }
        /// <summary>
        /// The waybill being edited; when it is null, IsExistOtherReceiptInvoiceWaybill skips the
        /// DAO lookup and returns a passing result.
        /// </summary>
        public IS.DaldeNia.Platform.Core.Data.RegionReceiptInvoiceWaybill ReceiptInvoiceWaybill { get; set; }
    }

    /// <summary>
    /// Класс (BLL) для работы с бланком строгой отчетности
    /// </summary>
    public class SpecialDocumentBlockBLL : BaseBLL<SpecialDocumentBlock>
    {
        // Состояние введен
        protected const int entered = 0;

        // Блок входит в эту приходную накладную
        protected const int blockExistsInThisWaybill = 1;

        // Блок входит в другую приходную накладную
        protected const int blockExistsInOtherWaybill = 2;

        /// <summary>
        /// Block length (counting numbers inclusively) at which IsValidate adds a confirmation
        /// question; exactly 2000 already triggers it.
        /// </summary>
        public static readonly long blockLengthWarningLimit = 2000;

        /// <summary>
        /// ДАО для типов состояний спецпродукции
        /// </summary>
        protected ISpecialDocumentStateTypeDAO specialDocumentStateTypeDAO;
        /// <summary>
        /// ДАО для спецблоков
        /// </summary>
        protected ISpecialDocumentBlockDAO _daoSpecialDocumentBlock;
        /// <summary>
        /// DAO for individual documents, used to create them, to find busy ones through GetBusy,
        /// and to delete them.
        /// </summary>
        protected ISpecialDocumentDAO iSpecialDocumentDAO;

        /// <summary>
        /// All three DAOs are resolved once here from the factory and shared by every method of
        /// this instance.
        /// </summary>
        public SpecialDocumentBlockBLL(List<UserRights> userRights, UnitOfWorkBase uow)
            : base(userRights, uow)
        {
            _daoSpecialDocumentBlock = this.GetDAOFactory().GetDAO<SpecialDocumentBlockPlatformDAO>();
            iSpecialDocumentDAO = this.GetDAOFactory().GetDAO<SpecialDocumentPlatformDAO>();
            specialDocumentStateTypeDAO = this.GetDAOFactory().GetDAO<SpecialDocumentStateTypeDAO>();
        }
		
		/// <summary>
		/// Проверка возможности редактирования записи
		/// </summary>
		/// <param name="item"></param>
		/// <param name="paramValidate"></param>
		/// <returns></returns>
        public override ValidateResult IsValidate(SpecialDocumentBlock item, BaseParamValidate paramValidate)
        {
            ValidateResult result = new ValidateResult() { IsValidate = true, Message = string.Empty };
            long newBlockLength = 0; // длина создаваемого блока (для отображения предупреждения)

            // Обязательные поля должны быть заполнены
            if (item.StartNumber == null || item.EndNumber == null || item.Price == null || item.Serie == null|| item.Subtype_Id==null)
            {
                result.AddError("Заполните обязательные поля!", MessageType.Error);
                return result;
            }

            // Конечный номер больше начального и отличен от 0
            if (item.StartNumber > item.EndNumber || item.StartNumber == 0)
            {
                result.AddError("Ошибка начального или конечного номера бланков спецпродукции", MessageType.Error);
            }

            // Проверка на число бланков в блоке
            if (result.IsValidate)
            {
                newBlockLength = getNewBlockLength(item.StartNumber.Value, item.EndNumber.Value);

                // Example: 1..2000 gives a length of 2000, which meets the limit and adds a
                // question with id entered (0). The result stays valid, so the caller decides
                // after the user answers.
                if (newBlockLength >= blockLengthWarningLimit)
                {
                    result.IsValidate = true;
                    result.AddQuestion(entered, "Вы ввели " + newBlockLength + " " 
                        + RuEndingsHelper.getNumEnding(newBlockLength, RuEndingsHelper.formEndings) + ". Продолжить?", false, QuestionConsts.Validate, MessageTypeIcon.Question, false, false);
                }
            }

            return result;
        }

        /// <summary>
        /// Длина рассчитываемого блока
        /// </summary>
        /// <param name="start">Первый номер диапазона</param>
        /// <param name="end">Последний номер диапазона</param>
        /// <returns></returns>
        private static long getNewBlockLength(int start, int end)
        {
            // Inclusive count: 5..7 gives 3. The subtraction is done in int and widened to long
            // afterwards.
            return end - start + 1;
        }

        /// <summary>
        /// Проверка существования в другой ППН
        /// </summary>
        /// <param name="item"></param>
        /// <param name="paramValidate"></param>
        /// <returns></returns>
        public ValidateResult IsExistOtherReceiptInvoiceWaybill(SpecialDocumentBlock item, SpecialDocumentBlockParamValidate paramValidate)
        {
            ValidateResult result = new ValidateResult() { IsValidate = true, Message = string.Empty };

            RegionReceiptInvoiceWaybill param = paramValidate.ReceiptInvoiceWaybill;

            if (param != null)
            {
                // Asks the DAO for a waybill holding a block with this serie, range and subtype,
                // passing item.Id and the current waybill. The .Value reads assume IsValidate has
                // already ensured these values are set.
                var otherReceiptInvoiceWaybill = _daoSpecialDocumentBlock.GetOtherReceiptInvoiceWaybill(item.Serie, item.StartNumber.Value, item.EndNumber.Value,
                    item.Subtype_Id.Value, item.Id, param);

                if (otherReceiptInvoiceWaybill != null)    
                {
                    result.IsValidate = true;
                    // A match with the parameter's waybill id gives question 1 (block already in
                    // this waybill); any other waybill gives question 2 with its number and date.
                    // In both cases the result stays valid.
                    if (otherReceiptInvoiceWaybill.Id == param.Id)
                    {
                        result.AddQuestion(blockExistsInThisWaybill, 
                            "Данный блок уже есть в этой накладной." + Environment.NewLine + "Продолжить?", false, QuestionConsts.Validate, MessageTypeIcon.Question, false, false);
                    }
                    else
                    {
                        result.AddQuestion(blockExistsInOtherWaybill, 
                           "Данный блок уже есть в другой накладной.\n" + "Накладная № " + otherReceiptInvoiceWaybill.Number
                               + " от " + otherReceiptInvoiceWaybill.DocumentDate.Value + ".",
                               false, QuestionConsts.Validate, MessageTypeIcon.Question, false, false);
                    }
                }
            }
            return result;
        }

        #region Работа с нумерацией бланков при редактировании

        public ValidateResult IsCheckEditBlock(SpecialDocumentBlock item, bool isDeleted = false)
        {
            //Валидация
            //сравнить серию
            //Надо получитьс блок из БД и сравнить если серия другая не разрешать
            var result = new ValidateResult() { IsValidate = true, Message = string.Empty };
            SpecialDocumentBlock specialDocumentBlock = null;

            if (item == null)
            {
                return new ValidateResult() { IsValidate = false, MessageType = MessageType.Error, Message = "Не выбрана запись!" };
            }
            // Only saved blocks (Id > 0) have stored state to compare, so for a new block the
            // checks below are skipped and the result passes.
            if (item.Id > 0)
            {
                specialDocumentBlock = _daoSpecialDocumentBlock.GetById(item.Id);
            }
            // Fetched for the block id and current inspectorate even for new blocks; whether this
            // list is empty decides if an edit of a stored block is allowed.
            List<IS.DaldeNia.Platform.Core.Data.SpecialDocument> specialDocuments = iSpecialDocumentDAO.GetBusy(item.Id, Current.Inspectorate_Id);
            if (specialDocumentBlock != null)
            {
                if (specialDocuments.Count > 0)
                {
                    // Compares the stored and incoming Subtype objects, so both Subtype navigation
                    // properties must be loaded.
                    if (specialDocumentBlock.Subtype.Id != item.Subtype.Id)
                    {
                        result.IsValidate = false;
                        result.Message = "Невозможно изменить серию,так как уже выдана или списана\nспецпродукция из этого блока";
                        result.MessageType = MessageType.Error;
                        return result;
                    }
                }
                // Any returned document makes nums non-empty, so even when the subtype check
                // passes, a non-empty list still refuses the edit and lists each number on its own
                // line. isDeleted only changes the verb in the message.
                var nums = string.Empty;
                foreach (var specialDocument in specialDocuments)
                {
                    nums += string.Format("№ {0}\n", specialDocument.Number);
                }
                if (!string.IsNullOrWhiteSpace(nums))
                {
                    result.IsValidate = false;
                    result.MessageType = MessageType.Error;
                    result.Message = string.Format("Невозможно {0},так как уже выдана или списана\nспецпродукция из начально диапазона номеров. Номера выданных бланков {1}", isDeleted ? "удалить" : "изменить номер", nums);
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Проверка возможности редактирования блока и добавление/удаление спецпродукции
        /// </summary>
        /// <param name="item"></param>
        /// <param name="paramValidate"></param>
        /// <returns></returns>
        public ValidateResult CheckEditAndAddStatus(SpecialDocumentBlock item, SpecialDocumentBlockParamValidate paramValidate)
        {
            // IsCheckEditBlock acts as a gate: if it fails, the collection is left untouched and
            // its result is returned.
            var result = IsCheckEditBlock(item);

            //Нужно проверить номера бланков была ли выдача или списание части бланков
            if (result.IsValidate)
            {
                // OldBlockState must be supplied by the caller, because it holds the range as it
                // was before editing.
                var specialDocumentBlockBefore = paramValidate.OldBlockState;
                // Range moved up at both ends, for example old 10..20 to new 15..25: documents
                // 10..14 are removed and 21..25 are added.
                if (specialDocumentBlockBefore.StartNumber < item.StartNumber && specialDocumentBlockBefore.EndNumber < item.EndNumber)
                {
                    // ToList takes a snapshot, so that removing from item.SpecialDocument inside
                    // the loop doesn't change the sequence being enumerated.
                    List<IS.DaldeNia.Platform.Core.Data.SpecialDocument> specialDocuments = item.SpecialDocument.Where(x => x.Number < item.StartNumber).ToList();
                    uow.TrackerEnabled(false);
                    foreach (var specialDocument in specialDocuments)
                    {
                        // Documents with Id 0 were never stored, so they are only dropped from the
                        // local context; stored ones go through Delete.
                        if (specialDocument.Id == 0)
                        {
                            iSpecialDocumentDAO.DeleteFromLocal(specialDocument);
                        }
                        else
                        {
                            iSpecialDocumentDAO.Delete(specialDocument);
                        }
                        item.SpecialDocument.Remove(specialDocument);
                    }
                    uow.TrackerEnabled(true);
                    // When the new range starts past the old end, for example old 10..20 to new
                    // 30..40, nothing overlaps: every old number was removed above, and the whole
                    // of 30..40 is created.
                    if (item.StartNumber > specialDocumentBlockBefore.EndNumber)
                    {
                        AddSpecialDocument(item, (int)item.StartNumber, (int)item.EndNumber, paramValidate.IsRegion);
                    }
                    else
                    {
                        AddSpecialDocument(item, (int)specialDocumentBlockBefore.EndNumber + 1, (int)item.EndNumber, paramValidate.IsRegion);
                    }
                    return result;
                }
                else if (specialDocumentBlockBefore.StartNumber > item.StartNumber && specialDocumentBlockBefore.EndNumber > item.EndNumber)
                {
                    List<IS.DaldeNia.Platform.Core.Data.SpecialDocument> specialDocuments = item.SpecialDocument.Where(x => x.Number > item.EndNumber).ToList();
                    uow.TrackerEnabled(false);
                    foreach (var specialDocument in specialDocuments)
                    {
                        if (specialDocument.Id == 0)
                        {
                            iSpecialDocumentDAO.DeleteFromLocal(specialDocument);
                        }
                        else
                        {
                            iSpecialDocumentDAO.Delete(specialDocument);
                        }
                        item.SpecialDocument.Remove(specialDocument);
                    }
                    uow.TrackerEnabled(true);
                    if (item.EndNumber < specialDocumentBlockBefore.StartNumber)
                    {
                        AddSpecialDocument(item, (int)item.StartNumber, (int)item.EndNumber, paramValidate.IsRegion);
                    }
                    else
                    {
                        AddSpecialDocument(item, (int)item.StartNumber, (int)specialDocumentBlockBefore.StartNumber - 1, paramValidate.IsRegion);
                    }
                    return result;
                }

                // The remaining cases change each end on its own: widening old 10..20 to 5..25
                // adds 5..9 and 21..25, and narrowing it to 12..18 removes 10..11 and 19..20.
                if (specialDocumentBlockBefore.StartNumber != item.StartNumber)
                {
                    if (specialDocumentBlockBefore.StartNumber < item.StartNumber)
                    {
                        List<IS.DaldeNia.Platform.Core.Data.SpecialDocument> specialDocuments = item.SpecialDocument.Where(x => x.Number < item.StartNumber).ToList();
                        uow.TrackerEnabled(false);
                        foreach (var specialDocument in specialDocuments)
                        {
                            if (specialDocument.Id == 0)
                            {
                                iSpecialDocumentDAO.DeleteFromLocal(specialDocument);
                            }
                            else
                            {
                                iSpecialDocumentDAO.Delete(specialDocument);
                            }
                            item.SpecialDocument.Remove(specialDocument);
                        }
                        uow.TrackerEnabled(true);
                    }
                    else
                    {
                        if (specialDocumentBlockBefore.StartNumber > item.StartNumber)
                        {
                            AddSpecialDocument(item, (int)item.StartNumber, (int)specialDocumentBlockBefore.StartNumber - 1, paramValidate.IsRegion);
                        }
                    }
                }

                if (specialDocumentBlockBefore.EndNumber != item.EndNumber)
                {
                    if (specialDocumentBlockBefore.EndNumber > item.EndNumber)
                    {
                        List<IS.DaldeNia.Platform.Core.Data.SpecialDocument> specialDocuments = item.SpecialDocument.Where(x => x.Number > item.EndNumber).ToList();
                        uow.TrackerEnabled(false);
                        foreach (var specialDocument in specialDocuments)
                        {
                            if (specialDocument.Id == 0)
                            {
                                iSpecialDocumentDAO.DeleteFromLocal(specialDocument);
                            }
                            else
                            {
                                iSpecialDocumentDAO.Delete(specialDocument);
                            }
                            item.SpecialDocument.Remove(specialDocument);
                        }
                        uow.TrackerEnabled(true);
                    }
                    else
                    {
                        if (specialDocumentBlockBefore.EndNumber < item.EndNumber)
                        {
                            AddSpecialDocument(item, (int)specialDocumentBlockBefore.EndNumber + 1, (int)item.EndNumber, paramValidate.IsRegion);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Добавление бланков
        /// </summary>
        /// <param name="item"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <param name="isRegion"></param>
        public void AddSpecialDocument(SpecialDocumentBlock item, int begin, int end, bool isRegion)
        {
            // Both state types are loaded once per call and shared by every document created in
            // the loop.
            SpecialDocumentStateType specialDocumentStateTypeWaybilled = specialDocumentStateTypeDAO.GetByIdWithoutItems(2);
            SpecialDocumentStateType specialDocumentStateTypeBlocked = specialDocumentStateTypeDAO.GetByIdWithoutItems(1);

            uow.TrackerEnabled(false);
            // Inclusive loop: begin 21 and end 25 create five documents numbered 21..25, while a
            // begin greater than end creates none.
            for (int i = begin; i <= end; i++)
            {
                IS.DaldeNia.Platform.Core.Data.SpecialDocument specialDocumentNew = iSpecialDocumentDAO.Create();
                specialDocumentNew.Number = i;
                specialDocumentNew.NoUsmt = false;
                // Each new document gets its own state collection, starting with a state of the
                // type held in specialDocumentStateTypeBlocked.
                SpecialDocumentState state = new SpecialDocumentState(System.DateTime.Now, 1,
                    null, specialDocumentStateTypeBlocked, null);
                specialDocumentNew.SpecialDocumentState = new System.Collections.ObjectModel.Collection<SpecialDocumentState>();
                specialDocumentNew.SpecialDocumentState.Add(state);
                // Blocks that are not regional also get a second state, of the type held in
                // specialDocumentStateTypeWaybilled.
                if (!isRegion)
                {
                    state = new SpecialDocumentState(System.DateTime.Now, 2, null, specialDocumentStateTypeWaybilled, null);
                    specialDocumentNew.SpecialDocumentState.Add(state);
                }
                item.SpecialDocument.Add(specialDocumentNew);
            }
            uow.TrackerEnabled(true);
        }
    }
    #endregion
}
