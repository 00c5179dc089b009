/*
 * Read-only outcome of a context validation: a pass flag, a message, and the entities found with
 * errors. Only this assembly can fill it. The public GetEnumerator lets callers use foreach
 * directly, and the indexer throws for an index outside 0..Count-1.
 */
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Data.Entity;

namespace IS.DaldeNia.Platform.BLL
{
    public class ValidateContextResult 
    {
        private List<Core.Data.DomainObject> _listEntity;

        public ValidateContextResult()
        {
            _listEntity = new List<Core.Data.DomainObject>();
        }

        public bool IsValidate { get; internal set; }
        public string Message { get; internal set; }

        internal void AddEntity(Core.Data.DomainObject entity)
        {
            _listEntity.Add(entity);
        }

        public  Core.Data.DomainObject this[int index]
        {
            get { return _listEntity[index]; }
        }

        public int Count
        {
            get { return _listEntity.Count; }
        }

        public IEnumerator<Core.Data.DomainObject> GetEnumerator()
        {
            return _listEntity.GetEnumerator();
        }
    }
}
