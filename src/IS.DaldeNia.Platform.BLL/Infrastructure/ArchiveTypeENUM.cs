/*
 * Enumerates the four archive type values, ending with NONE.
 */
namespace IS.DaldeNia.Platform.BLL.Infrastructure
{
    public enum ArchiveTypeENUM
    {
        BEFOREDATE,
        LASTDAYS,
        ALLOWWITHNOTCONTROL, 
        NONE
    }  
}
