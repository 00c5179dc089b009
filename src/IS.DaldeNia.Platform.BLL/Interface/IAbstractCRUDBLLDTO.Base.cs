namespace IS.DaldeNia.Platform.BLL.Interface
{
    /// <summary>
    /// Общий интерфейс AbstractCrudBLLDTO
    /// </summary>
    public interface IAbstractCRUDBLLDTO
    {
    }
}
