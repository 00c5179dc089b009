/*
 * One entry in a form's state history, recording the date, the sequence number, the state type,
 * the inspector and the inspectorate.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Состояние бланка спецпродукции (1 заблокирован, 2 получен по накладной, 3 выдан, 4 испорчен)
    /// </summary>
    public class SpecialDocumentState : DomainObject
    {
        /// <summary>
        /// The protected constructor lets AbstractDAO.Create, which asks Activator for non-public
        /// constructors, and the data layer build empty instances, while other code must use the
        /// full constructor.
        /// </summary>
        protected SpecialDocumentState()
        {
        }

        /// <summary>
        /// Only navigation objects are assigned here, so the matching *_Id properties are not
        /// filled by this constructor.
        /// </summary>
        public SpecialDocumentState(DateTime stateDate, int number, Inspector inspector, SpecialDocumentStateType specialDocumentStateType, Inspectorate inspectorate)
        {
            StateDate = stateDate;
            Number = number;
            Inspector = inspector;
            SpecialDocumentStateType = specialDocumentStateType;
            Inspectorate = inspectorate;
        }

        public DateTime StateDate { get; set; }

        /// <summary>
        /// Порядковый номер состояния бланка
        /// </summary>
        public int Number { get; set; }

        public long? Inspector_Id { get; set; }

        [ForeignKey("Inspector_Id")]
        public Inspector Inspector { get; set; }

        /// <summary>
        /// The state type id is nullable; the class summary lists 1 blocked, 2 received by waybill,
        /// 3 issued and 4 spoiled.
        /// </summary>
        public long? SpecialDocumentStateType_Id { get; set; }

        [ForeignKey("SpecialDocumentStateType_Id")]
        public SpecialDocumentStateType SpecialDocumentStateType { get; set; }

        public long? Inspectorate_Id { get; set; }

        [ForeignKey("Inspectorate_Id")]
        public Inspectorate Inspectorate { get; set; }

        /// <summary>
        /// The back-reference to the form is nullable, so a state can be created before it is
        /// attached.
        /// </summary>
        public long? SpecialDocument_Id { get; set; }

        [ForeignKey("SpecialDocument_Id")]
        public SpecialDocument SpecialDocument { get; set; }
    }
}
