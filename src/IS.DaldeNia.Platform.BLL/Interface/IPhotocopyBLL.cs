/*
 * Photocopy operations: load one from a path and report a message, save images for an object, and
 * get its highest number.
 */
using System.Collections.Generic;
using IS.DaldeNia.Platform.Core.Data;
namespace IS.DaldeNia.Platform.BLL.Interface
{
    public interface IPhotocopyBLL
    {
        Photocopy GetPhotocopyFromPath(string path, string ObjectType, out string message);

        void SaveImages(List<Photocopy> images, long objectId, string ObjectType);

        int GetMaxNumber(string objectType, long object_Id);
    }
}
