using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL.Interface
{

    /// <summary>
    /// Интерфейс AbstractCrudBLLDTO
    /// </summary>
    /// <typeparam name="DTO">Класс модели, над которой планируется производить операции в [LO]CRUD</typeparam>
    /// <typeparam name="T">Класс объекта, для которого производится Mapping</typeparam>
    public interface IAbstractCRUDBLLDTO<DTO, T> : IAbstractCRUDBLLDTO where DTO : DomainObject, new() where T : DomainObject, new()
    {
        /// <summary>
        /// DTO and T are both DomainObject types with parameterless constructors, so each side can
        /// be created fresh.
        /// </summary>
        DTO MappingToDTO(T item);

        /// <summary>
        /// Reverse direction of MappingToDTO.
        /// </summary>
        T MappingToDomainObject(DTO item);
    }
}
