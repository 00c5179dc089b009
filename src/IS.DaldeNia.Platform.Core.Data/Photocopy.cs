/*
 * Image of an object's document held as raw bytes, with the owner identified by an ObjectType
 * string plus Object_Id rather than a foreign key.
 */
using System;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Образ (фотокопия) документа объекта
    /// </summary>
    public class Photocopy : DomainObject
    {
        /// <summary>
        /// The empty constructor serves code that sets properties after creation.
        /// </summary>
        public Photocopy()
        {
        }

        /// <summary>
        /// Assigns each argument as is, so the byte array reference is stored, not a copy.
        /// </summary>
        public Photocopy(byte[] image, string objectType, long object_Id, int number, long? inspectorate_Id, string fileType, string fileName, string description, DateTime? createDate)
        {
            Image = image;
            ObjectType = objectType;
            Object_Id = object_Id;
            Number = number;
            Inspectorate_Id = inspectorate_Id;
            FileType = fileType;
            FileName = fileName;
            Description = description;
            CreateDate = createDate;
        }

        public byte[] Image { get; set; }

        public string ObjectType { get; set; }

        public long Object_Id { get; set; }

        public int Number { get; set; }

        public long? Inspectorate_Id { get; set; }

        public string FileType { get; set; }

        public string FileName { get; set; }

        public string Description { get; set; }

        public DateTime? CreateDate { get; set; }
    }
}
