/*
 * Contracts for region options, inspectorates, KBK lookup and paid action types, implemented in
 * DAO.cs by PlatformRegionOptionDAO, InspectorateDAO, KbkDAO and PaidActionTypeDAO.
 */
using System;
using System.Collections.Generic;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.DAL.Common.Interface
{
    public interface IRegionOptionDAO
    {
        RegionOption Get(long optionTypeId);

        string GetOptionString(long optionTypeId);

        void SetOption(long optionTypeId, string value);

        int? GetOptionTypeInt(long optionTypeId);

        DateTime? GetDateTimeOption(long optionTypeId);
    }

    public interface IInspectorateDAO : IAbstractGetIdDAO<Inspectorate>
    {
    }

    public interface IKbkDAO
    {
        KBK GetKBKOnCode(string code);
    }

    public interface IPaidActionTypeDAO
    {
        List<PaidActionType> GetForAdministrativeViolation(long actionTypeId, string kbk);

        /// <summary>
        /// Unlike the method above, this also returns types whose IsActive is false.
        /// </summary>
        List<PaidActionType> GetForAdministrativeViolationWithoutActiveCheck(long actionTypeId, string kbk);
    }
}
