/*
 * Stamps the current inspector and inspectorate ids onto a domain object that exposes the matching
 * id interfaces. A null inspector or inspectorate leaves the corresponding id untouched.
 */
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL.Infrastructure
{
    public class SetInspectorareAndInspectorInItem
    {
        private readonly Inspector _inspector;
        private readonly Inspectorate _inspectorate;

        private SetInspectorareAndInspectorInItem() { }

        public SetInspectorareAndInspectorInItem(Inspector inspector, Inspectorate inspectorate)
        {
            _inspector = inspector;
            _inspectorate = inspectorate;
        }

        public void SetItemIdInspectorAndInspectorate<T>(T item) where T : DomainObject
        {
            // The non-nullable interface is checked first. An item that implements both interfaces
            // has only the first one assigned.
            if (item is IInspectorIdDomainObject && _inspector != null)
            {
                (item as IInspectorIdDomainObject).Inspector_Id = _inspector.Id;
            }
            else if (item is IInspectorIdNullableDomainObject && _inspector != null)
            {
                (item as IInspectorIdNullableDomainObject).Inspector_Id = _inspector.Id;
            }

            // An exception from the inspectorate assignment is caught and discarded, so the item
            // keeps its previous Inspectorate_Id.
            if (item is IInspectorateDomainObject && _inspectorate != null)
            {
                try
                {
                    (item as IInspectorateDomainObject).Inspectorate_Id = _inspectorate.Id;
                }
                catch
                {

                }
            }
            else if (item is IInspectorateNullableDomainObject && _inspectorate != null)
            {
                (item as IInspectorateNullableDomainObject).Inspectorate_Id = _inspectorate.Id;
            }
        }
    }
}
